/*
 * Holds rank names split on spaces from the "SOLDIER_RANKS" text; init must run before getRank,
 * which indexes the array directly.
 */
using UnityEngine;

public static class RankPool
{
    private static string[] ranks;
    
    public static void init(){
		ranks = TextManager.GetText("SOLDIER_RANKS").Split(' ');
    }

    public static string getRank(int index){
        return ranks[index];
    }
}
