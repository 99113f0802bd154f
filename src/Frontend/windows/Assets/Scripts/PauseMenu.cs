/*
 * Runs the in-game pause menu and the purchases made from it. Setup finds the Paratroopers and
 * Airsupport components on the Features object once an object tagged Settings exists.
 * ShowPauseMenu pauses the game, works out which support buttons are usable and records the menu
 * use. Each Buy method spends command points through UseCommandPoints.buyItem, and on success it
 * calls the drop, plays the plane sound and records the item and its price. HidePauseMenu destroys
 * the store objects, and AbandonMission leaves for the Debrief scene.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
		public Texture2D pauseBackGound;

		const float buttonDimension = 0.08f;

		bool isPauseMenuShowing;

		public bool paratroopersUsable;
		public bool medievacUsable;
		public bool airsupportUsable;
		/// <summary>
		/// Both handles stay null until FetchHandles finds the Features object, and
		/// CheckActivatedButtons and the Buy methods use them without checks.
		/// </summary>
		Paratroopers paraHandle;
		Airsupport airsHandle;
	
		
		public GameObject BuyCommandPointsPrefab;
		public GameObject StoreKitEventListenerPrefab;
		public GameObject StoreKitManagerPrefab;
		
		/// <summary>
		/// These are created lazily by BuyMoreCommandPoints and destroyed by HidePauseMenu.
		/// </summary>
		GameObject BuyCommandPointsGO = null;
		GameObject StoreKitEventListenerGO = null;
		GameObject StoreKitManagerGO = null;
	
		bool needToCheckCPs = false;

		/// <summary>
		/// Found only in ShowPauseMenu, yet every Buy method records through it, so the menu must
		/// have been shown first.
		/// </summary>
		LevelEndCheck levelEndCheck;
	
		GameObject settings;
		bool isStarted = false;
		
		public AudioClip planeFlybyAudio;
		public float planeFlybyVolume = 1.0f;
	
		void Start ()
		{
			settings = GameObject.FindGameObjectWithTag ("Settings");
			if (settings!=null) {
				StartThis ();
			}
		}

		/// <summary>
		/// isStarted is set on the first frame whether or not Settings is found, so setup is
		/// retried only once. It can run twice if Start already succeeded, which only reassigns the
		/// handles.
		/// </summary>
		void Update ()
		{
			if (!isStarted) {
				isStarted = true;
				settings = GameObject.FindGameObjectWithTag ("Settings");
				if (settings!=null) {
					StartThis ();
				}
			}
		}
	
		void StartThis ()
		{
			FetchHandles ();
		}
	
		void FetchHandles ()
		{
			GameObject features = GameObject.FindGameObjectWithTag ("Features");
			if (features != null) {
				paraHandle = features.GetComponent<Paratroopers> ();
				airsHandle = features.GetComponent<Airsupport> ();
			}
		}
	
		void InitBuyPrefabs ()
		{
			// The null checks stop repeated Buy presses from creating duplicate objects.
			if (BuyCommandPointsGO == null) {
				BuyCommandPointsGO = Instantiate (BuyCommandPointsPrefab) as GameObject;
			}

			if (StoreKitEventListenerGO == null) {
				StoreKitEventListenerGO = Instantiate (StoreKitEventListenerPrefab) as GameObject;
			}
		
			if (StoreKitManagerGO == null) {
				StoreKitManagerGO = Instantiate (StoreKitManagerPrefab) as GameObject;
			}
		}
	
		void DestroyBuyPrefabs ()
		{
			if (BuyCommandPointsGO != null) {
				GameObject.Destroy(BuyCommandPointsGO );
				// Resetting to null lets InitBuyPrefabs create fresh copies the next time.
				BuyCommandPointsGO = null;
			}
		
			if (StoreKitEventListenerGO != null) {
				GameObject.Destroy(StoreKitEventListenerGO);
				StoreKitEventListenerGO = null;	
			}
			
			if (StoreKitManagerGO != null) {
				GameObject.Destroy(StoreKitManagerGO);
				StoreKitManagerGO = null;
			}
		}
	
		public void BuyMoreCommandPoints ()
		{
			InitBuyPrefabs ();
			MenuProperties.showBuyCP = true;
			needToCheckCPs = true;
		}
	
		public void CheckActivatedButtons ()
		{
			// The check needs at least one soldier and fewer than the maximum. With a maximum of
			// 4, counts of 0 and 4 both disable the button and a count of 2 enables it.
			if (LevelStatics.isLevelGameOn && paraHandle.GetSoldierCount () > 0 && paraHandle.GetSoldierCount () < paraHandle.GetMaxSoldierCount ()) {
				paratroopersUsable = true;
			} else {
				paratroopersUsable = false;
			}
		
			if (LevelStatics.isLevelGameOn && airsHandle.IsAirsupportAvailable ()) {
				airsupportUsable = true;
			} else {
				airsupportUsable = false;
			}
		}

		public void ShowPauseMenu ()
		{	

			// This does nothing before the first Update has run.
			if (isStarted) {
				PauseGame.Pause ();
				CheckActivatedButtons ();
				if (levelEndCheck == null) {
					levelEndCheck = GameObject.FindGameObjectWithTag ("LevelEnd").GetComponent<LevelEndCheck> ();			
				}
				levelEndCheck.AddMenuUseToFlurry ("PAUSE_MENU_USED_COUNT");
		
				isPauseMenuShowing = true;
			}
		}

		public void HidePauseMenu ()
		{
			DestroyBuyPrefabs ();
			isPauseMenuShowing = false;
			// No unpause happens here. If no object is tagged Features, this line throws.
			GameObject.FindGameObjectWithTag ("Features").GetComponent<SoldierMove>().DoNotTakeNextTouch();
		}
	
		public bool IsMenuShowing ()
		{
			return isPauseMenuShowing;
		}
	
		public void PlayPlaneFlyby ()
		{
			AudioSource.PlayClipAtPoint (planeFlybyAudio, Vector3.zero, planeFlybyVolume);
		}
	
		public void BuyParatrooper ()
		{
			GameObject soldier = GameObject.FindGameObjectWithTag ("Soldier");
		
			// The && ends early, so no points are spent when no soldier exists.
			if (soldier != null && UseCommandPoints.buyItem ("Paratrooper", true)) {
				paraHandle.CallParatrooper ();
				PlayPlaneFlyby ();
				levelEndCheck.AddInGameBoughtToFlurry ("PARATROOPER");
				// The price is read again after the purchase so it can be recorded.
				levelEndCheck.AddCPUseToFlurry("CP_USED_IN_LEVEL",UseCommandPoints.getPrice("Paratrooper"));
			}
		}
	
		public void BuyMedipack ()
		{
			
			GameObject soldier = GameObject.FindGameObjectWithTag ("Soldier");

			
			if (soldier != null && UseCommandPoints.buyItem ("Medipack", true)) {
				airsHandle.CallMedpackDrop (false, Vector3.zero, 0);
				PlayPlaneFlyby ();
				levelEndCheck.AddInGameBoughtToFlurry ("MEDIPACK");
				levelEndCheck.AddCPUseToFlurry("CP_USED_IN_LEVEL",UseCommandPoints.getPrice("Medipack"));
			}
		}
	
		public void BuyIntelpack ()
		{
			// Unlike the other purchases, this one does not need a living soldier.
			if (UseCommandPoints.buyItem ("Intelpack", true)) {
			(	GameObject.FindGameObjectWithTag ("Features").transform).GetComponent<Map>().SetShowAllEnemies();
				levelEndCheck.AddInGameBoughtToFlurry ("INTELPACK");	
				levelEndCheck.AddCPUseToFlurry("CP_USED_IN_LEVEL",UseCommandPoints.getPrice("Intelpack"));		
			}
		}
	
		public void BuyGrenades ()
		{	
			GameObject soldier = GameObject.FindGameObjectWithTag ("Soldier");
		
			if (soldier != null && UseCommandPoints.buyItem ("Grenade", true)) {
				airsHandle.CallGranadeDrop (false, Vector3.zero, 0);
				PlayPlaneFlyby ();
				levelEndCheck.AddInGameBoughtToFlurry ("GRENADE");
				levelEndCheck.AddCPUseToFlurry("CP_USED_IN_LEVEL",UseCommandPoints.getPrice("Grenade"));
			}
		}
	
		public void BuyBazooka ()
		{
			
			GameObject soldier = GameObject.FindGameObjectWithTag ("Soldier");
			
			if (soldier != null && UseCommandPoints.buyItem ("Bazooka", true)) {
				airsHandle.CallBazookaDrop (false, Vector3.zero, 0);
				PlayPlaneFlyby ();
				levelEndCheck.AddInGameBoughtToFlurry ("BAZOOKA");
				levelEndCheck.AddCPUseToFlurry("CP_USED_IN_LEVEL",UseCommandPoints.getPrice("Bazooka"));
			}
		}
	
		public void BuyAirStrike ()
		{
			GameObject soldier = GameObject.FindGameObjectWithTag ("Soldier");
		
			if (soldier != null && UseCommandPoints.buyItem ("AirStrike", true)) {
				airsHandle.CallAirStrikeDrop (false, Vector3.zero, 0);
				PlayPlaneFlyby ();
				levelEndCheck.AddInGameBoughtToFlurry ("AIR_STRIKE");
				levelEndCheck.AddCPUseToFlurry("CP_USED_IN_LEVEL",UseCommandPoints.getPrice("AirStrike"));
			}
		}
	
		public void AbandonMission ()
		{
			// It unpauses first, then records the abandoned mission, then loads the Debrief scene.
			PauseGame.Unpause ();
			
			
			GameObject.FindGameObjectWithTag ("LevelEnd").GetComponent<LevelEndCheck> ().AbandonMission ();
			
			Application.LoadLevel ("Debrief");
		}
}
