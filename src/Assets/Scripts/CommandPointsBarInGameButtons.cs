/*
 * Draws the in-game command points and dog tags counters digit by digit into arrays of SpriteText
 * slots, filling from the rightmost slot leftward. Start reads the first values and draws them at
 * once through SetDogTags and SetCommandPoints. In a level whose loaded name contains "Zombie", it
 * uses the zombie score in place of command points. Update redraws dog tags whenever the stored
 * count changes, while the shown points roll toward the current total in random steps instead of
 * jumping. Hide and Show switch the whole parent object off and on.
 */
using UnityEngine;

public class CommandPointsBarInGameButtons : MonoBehaviour
{
	public SpriteText[] commandPointsSpriteTexts;
	public SpriteText[] dogTagsSpriteTexts;
	public Transform normalBar;
	public Transform zombieBar;
	
	private int commandPoints;
	/// <summary>
	/// The value currently on screen. Update moves it toward commandPoints, which holds the real
	/// total.
	/// </summary>
	private int tempCommandPoints;
	private int dogTags;
	private int tempDogTags;
	/// <summary>
	/// Seconds between rolling steps. The frame after a step only counts the timer down, so at 60
	/// fps a step lands every second frame.
	/// </summary>
	private float cooldown = 0.01f;
	private float cooldownCounter;
	
	private int lowInt;
	private int highInt;
	/// <summary>
	/// Step bounds used when the gap is at most 1000. Integer Random.Range excludes the upper
	/// bound, so rising steps are 3 to 16.
	/// </summary>
	private int lowIntOriginal = 3;
	private int highIntOriginal = 17;
	
	private bool isHide;
	private bool zombieLevel;
	
	void Start()
	{
		dogTags = DogTags.GetDogTags();
		SetDogTags(dogTags);
		
		commandPoints = CommandPoints.GetCommandPoints();
		// Zombie levels show the zombie score in this bar and hide every dog tag digit.
		if(Application.loadedLevelName.Contains("Zombie"))
		{
			zombieLevel = true;
			commandPoints = (int)ZombieScore.GetScore();
			
			for(int i=0; i<dogTagsSpriteTexts.Length; i++)
			{
				dogTagsSpriteTexts[i].renderer.enabled = false;
			}
		}
		SetCommandPoints(commandPoints);
	}
	
	void Update()
	{
		if(dogTags != DogTags.GetDogTags())
		{
			dogTags = DogTags.GetDogTags();
			
			tempDogTags = dogTags;
			// Clamped to 0..99 so at most two digits are drawn. The array needs at least two
			// slots.
			if(dogTags < 0)
				tempDogTags = 0;
			else if(dogTags > 99)
				tempDogTags = 99;
			
			char[] chars = tempDogTags.ToString().ToCharArray();
			for(int u=0; u<dogTagsSpriteTexts.Length; u++)
			{
				dogTagsSpriteTexts[u].renderer.enabled = false;
			}
			int ind = 1;
			// Writes the last character into the last slot and walks left, so numbers are
			// right-aligned and unused leading slots stay hidden.
			for(int i=chars.Length-1; i>=0; i--)
			{
				dogTagsSpriteTexts[dogTagsSpriteTexts.Length-ind].Text = chars[i].ToString();
				dogTagsSpriteTexts[dogTagsSpriteTexts.Length-ind].renderer.enabled = true;
				ind++;
			}
		}
		
		if(!zombieLevel)
		{
			if(commandPoints != CommandPoints.GetCommandPoints())
			{
				commandPoints = CommandPoints.GetCommandPoints();
			}
		}
		else
		{
			if(commandPoints != ZombieScore.GetScore())
			{
				commandPoints = (int)ZombieScore.GetScore();
			}
		}
			
		if(tempCommandPoints != commandPoints)
		{
			if(cooldownCounter <= 0)
			{
				cooldownCounter = cooldown;
				
				if(tempCommandPoints < commandPoints)
				{
					// Large gaps step by 3% to 9% of the gap. Catching up 5000 points gives
					// Random.Range(150, 450).
					if((commandPoints-tempCommandPoints) > 1000)
					{
						lowInt = (int)((commandPoints-tempCommandPoints)*0.03f);
						highInt = (int)((commandPoints-tempCommandPoints)*0.09f);
					}
					else
					{
						lowInt = lowIntOriginal;
						highInt = highIntOriginal;
					}
					
					tempCommandPoints += Random.Range(lowInt, highInt);
					// Overshoot is clamped so the roll stops exactly on the target.
					if(tempCommandPoints > commandPoints)
					{
						tempCommandPoints = commandPoints;
					}
				}
				else if(tempCommandPoints > commandPoints)
				{
					if((tempCommandPoints-commandPoints) > 1000)
					{
						// The same scheme with negated bounds, for counting down.
						lowInt = (int)(-((tempCommandPoints-commandPoints)*0.03f));
						highInt = (int)(-((tempCommandPoints-commandPoints)*0.09f));
					}
					else
					{
						lowInt = -lowIntOriginal;
						highInt = -highIntOriginal;
					}
					
					tempCommandPoints += Random.Range(lowInt, highInt);
					if(tempCommandPoints < commandPoints)
					{
						tempCommandPoints = commandPoints;
					}
				}
				
				// While rolling down toward a negative total, only a single 0 is shown in the last
				// slot.
				if(tempCommandPoints < 0)
				{
					for(int u=0; u<commandPointsSpriteTexts.Length; u++)
					{
						commandPointsSpriteTexts[u].renderer.enabled = false;
					}
					commandPointsSpriteTexts[commandPointsSpriteTexts.Length-1].Text = "0";
					commandPointsSpriteTexts[commandPointsSpriteTexts.Length-1].renderer.enabled = true;
					return;
				}
				else if(tempCommandPoints > 99999999)
				{
					// Above eight digits, every slot shows 9.
					for(int u=0; u<commandPointsSpriteTexts.Length; u++)
					{
						commandPointsSpriteTexts[u].renderer.enabled = false;
					}
					for(int u=0; u<commandPointsSpriteTexts.Length; u++)
					{
						commandPointsSpriteTexts[u].Text = "9";
						commandPointsSpriteTexts[u].renderer.enabled = true;
					}
					return;
				}
				
				char[] chars = tempCommandPoints.ToString().ToCharArray();
				for(int u=0; u<commandPointsSpriteTexts.Length; u++)
				{
					commandPointsSpriteTexts[u].renderer.enabled = false;
				}
				int ind = 1;
				for(int i=chars.Length-1; i>=0; i--)
				{
					commandPointsSpriteTexts[commandPointsSpriteTexts.Length-ind].Text = chars[i].ToString();
					commandPointsSpriteTexts[commandPointsSpriteTexts.Length-ind].renderer.enabled = true;
					ind++;
				}
			}
			else
				cooldownCounter -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Shows a value at once without rolling, clamped to 0..99999999. If the real total differs
	/// from the clamped value, Update rolls on from there.
	/// </summary>
	public void SetCommandPoints(int cp)
	{
		tempCommandPoints = cp;
		
		if(tempCommandPoints < 0)
			tempCommandPoints = 0;
		else if(tempCommandPoints > 99999999)
			tempCommandPoints = 99999999;
		
		char[] chars = tempCommandPoints.ToString().ToCharArray();
		
		for(int u=0; u<commandPointsSpriteTexts.Length; u++)
		{
			commandPointsSpriteTexts[u].renderer.enabled = false;
		}
		
		int ind = 1;
		for(int i=chars.Length-1; i>=0; i--)
		{
			commandPointsSpriteTexts[commandPointsSpriteTexts.Length-ind].Text = chars[i].ToString();
			commandPointsSpriteTexts[commandPointsSpriteTexts.Length-ind].renderer.enabled = true;
			ind++;
		}
	}
	
	public void SetDogTags(int dt)
	{
		tempDogTags = dt;
		if(tempDogTags < 0)
			tempDogTags = 0;
		else if(tempDogTags > 99)
			tempDogTags = 99;
		
		char[] chars = tempDogTags.ToString().ToCharArray();
		
		for(int u=0; u<dogTagsSpriteTexts.Length; u++)
		{
			dogTagsSpriteTexts[u].renderer.enabled = false;
		}
		
		int ind = 1;
		for(int i=chars.Length-1; i>=0; i--)
		{
			dogTagsSpriteTexts[dogTagsSpriteTexts.Length-ind].Text = chars[i].ToString();
			dogTagsSpriteTexts[dogTagsSpriteTexts.Length-ind].renderer.enabled = true;
			ind++;
		}
	}
	
	/// <summary>
	/// isHide keeps repeated calls from switching the parent again.
	/// </summary>
	public void Hide()
	{
		if(!isHide)
		{
			transform.parent.gameObject.SetActiveRecursively(false);
			isHide = true;
		}
	}
	
	public void Show()
	{
		if(isHide)
		{
			transform.parent.gameObject.SetActiveRecursively(true);
			isHide = false;
		}
	}
}
