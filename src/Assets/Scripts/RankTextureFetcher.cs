/*
 * Loads rank insignia textures from Resources under Ranks. GetTexture maps Rookie and any unlisted
 * rank to the transparent texture, and Private through General to rank1 through rank8. GetTextures
 * returns all nine in that same order, with index 0 transparent and index N rankN, so an array
 * index follows the rank order of the switch.
 */
using UnityEngine;

public static class RankTextureFetcher
{
    /// <summary>
    /// Loads from Resources on every call; a missing asset yields null through the as cast.
    /// </summary>
    public static Texture2D GetTexture(SoldierStorage.SoldierRanks rank, bool forUI)
    {
        Texture2D texture = null;
        switch (rank)
        {
            case SoldierStorage.SoldierRanks.Rookie:
                texture = Resources.Load("Ranks/transparent", typeof(Texture2D)) as Texture2D;
                break;
            case SoldierStorage.SoldierRanks.Private:
                texture = Resources.Load("Ranks/rank1", typeof(Texture2D)) as Texture2D;
                break;
            case SoldierStorage.SoldierRanks.Corporal:
                texture = Resources.Load("Ranks/rank2", typeof(Texture2D)) as Texture2D;
                break;
            case SoldierStorage.SoldierRanks.Sergeant:
                texture = Resources.Load("Ranks/rank3", typeof(Texture2D)) as Texture2D;
                break;
            case SoldierStorage.SoldierRanks.Lieutenant:
                texture = Resources.Load("Ranks/rank4", typeof(Texture2D)) as Texture2D;
                break;
            case SoldierStorage.SoldierRanks.Captain:
                texture = Resources.Load("Ranks/rank5", typeof(Texture2D)) as Texture2D;
                break;
            case SoldierStorage.SoldierRanks.Major:
                texture = Resources.Load("Ranks/rank6", typeof(Texture2D)) as Texture2D;
                break;
            case SoldierStorage.SoldierRanks.Colonel:
                texture = Resources.Load("Ranks/rank7", typeof(Texture2D)) as Texture2D;
                break;
            case SoldierStorage.SoldierRanks.General:
                texture = Resources.Load("Ranks/rank8", typeof(Texture2D)) as Texture2D;
                break;
            default:
                texture = Resources.Load("Ranks/transparent", typeof(Texture2D)) as Texture2D;
                break;
        }

        return texture;
    }

    public static Texture2D[] GetTextures(bool forUI)
    {
        Texture2D[] textures = new Texture2D[9];

        textures[0] = Resources.Load("Ranks/transparent", typeof(Texture2D)) as Texture2D;

        string rankPathPrefix = "Ranks/rank";

        // Builds the paths rank1 to rank8 by appending the loop index; e.g. i = 3 gives
        // Ranks/rank3.
        for (int i = 1; i < 9; i++)
        {
            textures[i] = Resources.Load(rankPathPrefix + i, typeof(Texture2D)) as Texture2D;
        }

        return textures;
    }
}
