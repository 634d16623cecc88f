/*
 * Switches the game between its screens by turning one UI panel on and the others off, and ties
 * each screen to whether the planet and weapon visuals show and whether the player can act. Init
 * finds the PlayerScript and MasterManager once, and it must run before SetUI or the button
 * handlers, because those call into both objects. SetUI is the central switch, and the public
 * handlers such as PlayGame, RestartGame and GoHome pass their work on to MasterManager. Some of
 * them first reset the UI camera depth, and SetMMButtons shows the menu buttons only after a
 * one-second delay.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour 
{
	public enum UIType
	{
		Menu,
		Game,
		Score,
		Tutorial,
		Leaderboards,
		Options,
		Difficulty,
		BossON,
		BossOFF,
		Upgrade
	}
	
	public GameObject panelGame;
	public GameObject panelMenu;
	public GameObject panelScore;
	public GameObject panelTutorial;
	public GameObject panelBoss;
	public GameObject panelUpgrade;
	public GameObject panelLeadboards;
	public GameObject panelOptions;
	public GameObject panelDifficulty;
	private PlayerScript playerScrpt;
	private MasterManager masterScript;
	public Camera uiCamera;
	public GameObject mmButtons;
	public UIType curUIType;
	/// <summary>
	/// Makes Init run its work once: the tag lookups happen on the first call only, and later calls
	/// keep the cached references.
	/// </summary>
	private bool firstTimeInitialized;
	
	/// <summary>
	/// If no object has the PlanetHandle or MasterManager tag, the lookup returns null and the
	/// GetComponent call on it throws.
	/// </summary>
	public void Init()
	{
		if(!firstTimeInitialized)
		{
			playerScrpt = GameObject.FindGameObjectWithTag("PlanetHandle").GetComponent<PlayerScript>();
			masterScript = GameObject.FindGameObjectWithTag("MasterManager").GetComponent<MasterManager>();
			firstTimeInitialized = true;    
		}
	}
	
	/// <summary>
	/// Each full-screen type turns on its own panel and turns the others off. BossON and BossOFF
	/// only toggle the boss panel and leave the other panels, the planet and control as they are.
	/// Leaderboards, Options and Difficulty do not touch the planet visuals, and Difficulty also
	/// leaves the upgrade panel as it is.
	/// </summary>
	public void SetUI(UIType type)
	{
		if(type == UIType.Menu)
		{
			panelMenu.SetActive(true);
			panelGame.SetActive(false);
			panelScore.SetActive(false);
			panelTutorial.SetActive(false);
			panelUpgrade.SetActive(false);
			panelLeadboards.SetActive(false);
			panelOptions.SetActive(false);
			panelDifficulty.SetActive(false);
			panelBoss.SetActive(false);
			panelUpgrade.SetActive(false);
			
			VisiblePlanet(false);
			
			EnabledControl(false);
		}
		else if(type == UIType.Game)
		{
			panelMenu.SetActive(false);
			panelGame.SetActive(true);
			panelScore.SetActive(false);
			panelUpgrade.SetActive(false);
			panelLeadboards.SetActive(false);
			panelOptions.SetActive(false);
			panelDifficulty.SetActive(false);
			
			// During the boss tutorial the boss panel keeps its current state, so it can stay on
			// screen while play resumes.
			if(!GameDirector.isBossTutorial)
				panelBoss.SetActive(false);
			panelTutorial.SetActive(false);
			VisiblePlanet(true);
			
			EnabledControl(true);
		}
		else if(type == UIType.Score)
		{
			panelMenu.SetActive(false);
			panelGame.SetActive(false);
			panelScore.SetActive(true);
			panelUpgrade.SetActive(false);
			panelLeadboards.SetActive(false);
			panelOptions.SetActive(false);
			panelDifficulty.SetActive(false);
			panelBoss.SetActive(false);
			panelTutorial.SetActive(false);
			
			VisiblePlanet(false);
			
			EnabledControl(false);
		}
		else if(type == UIType.Tutorial)
		{
			panelMenu.SetActive(false);
			panelGame.SetActive(false);
			panelScore.SetActive(false);
			panelUpgrade.SetActive(false);
			panelLeadboards.SetActive(false);
			panelOptions.SetActive(false);
			panelDifficulty.SetActive(false);
			panelBoss.SetActive(false);
			
			panelTutorial.SetActive(true);
			// The tutorial keeps the planet visible but control off, so the scene shows behind the
			// tutorial panel without player input.
			VisiblePlanet(true);
			
			EnabledControl(false);
		}
		else if(type == UIType.Leaderboards)
		{
			panelMenu.SetActive(false);
			panelGame.SetActive(false);
			panelScore.SetActive(false);
			panelTutorial.SetActive(false);
			panelUpgrade.SetActive(false);
			panelLeadboards.SetActive(true);
			panelOptions.SetActive(false);
			panelDifficulty.SetActive(false);
			panelBoss.SetActive(false);
			
			EnabledControl(false);
		}
		else if(type == UIType.Options)
		{
			panelMenu.SetActive(false);
			panelGame.SetActive(false);
			panelScore.SetActive(false);
			panelTutorial.SetActive(false);
			panelUpgrade.SetActive(false);
			panelLeadboards.SetActive(false);
			panelOptions.SetActive(true);
			panelDifficulty.SetActive(false);
			panelBoss.SetActive(false);
			
			EnabledControl(false);
		}
		else if(type == UIType.Difficulty)
		{
			panelMenu.SetActive(false);
			panelGame.SetActive(false);
			panelScore.SetActive(false);
			panelTutorial.SetActive(false);
			panelLeadboards.SetActive(false);
			panelOptions.SetActive(false);
			panelDifficulty.SetActive(true);
			panelBoss.SetActive(false);
			
			EnabledControl(false);
		}
		else if(type == UIType.BossON)
			panelBoss.SetActive(true);
		else if(type == UIType.BossOFF)
			panelBoss.SetActive(false);
		else if(type == UIType.Upgrade)
		{
			panelMenu.SetActive(false);
			panelGame.SetActive(false);
			panelScore.SetActive(false);
			panelLeadboards.SetActive(false);
			panelOptions.SetActive(false);
			panelDifficulty.SetActive(false);
			panelBoss.SetActive(false);
			panelTutorial.SetActive(false);
			
			VisiblePlanet(false);
			
			EnabledControl(false);
			
			panelUpgrade.SetActive(true);
			masterScript.InitUpgrade();
		}
	}
	
	public void TurnOffUI(UIType type)
	{
		// Hides only the panel for the given type. Options, Difficulty, BossON and BossOFF have no
		// branch here, so passing them does nothing.
		if(type == UIType.Menu)
			panelMenu.SetActive(false);
		else if(type == UIType.Game)
			panelGame.SetActive(false);
		else if(type == UIType.Score)
			panelScore.SetActive(false);
		else if(type == UIType.Tutorial)
			panelTutorial.SetActive(false);
		else if(type == UIType.Leaderboards)
			panelLeadboards.SetActive(false);
		else if(type == UIType.Upgrade)
			panelUpgrade.SetActive(false);
	}
	
	/// <summary>
	/// Disabling the PlayerScript component stops its per-frame Unity callbacks, such as Update.
	/// This needs Init first, or playerScrpt is null.
	/// </summary>
	public void EnabledControl(bool enabled)
	{
		playerScrpt.enabled = enabled;
	}
	
	public void PlayGame()
	{
		masterScript.PlayGame();
	}
	
	public void RestartGame()
	{
		// Sets the UI camera back to depth 0 before handing control to MasterManager; GoHome does
		// the same.
		uiCamera.depth = 0;
		masterScript.RestartGame();
	}
	
	public void GoHome()
	{
		uiCamera.depth = 0;
		// The boss camera is reset before the game is initialized again.
		masterScript.ResetBossCamera();
		masterScript.InitializeGame();
	}
	
	public void GoUpgradeScene()
	{
		// The flag is set before SetUI, so it is already true when SetUI(Upgrade) calls
		// InitUpgrade.
		masterScript.upgradeMenuFromScore = true;
		SetUI(UIType.Upgrade);
	}
	
	public void SetTutorialON()
	{
		// Flips the flag instead of setting it, so each call toggles the tutorial; CheckTutorial
		// then acts on the new value.
		masterScript.debugTutorial = !masterScript.debugTutorial;
		masterScript.CheckTutorial();
	}
	
	private void VisiblePlanet(bool visible)
	{
		masterScript.SetWeaponVisuals(visible);
		masterScript.SetGamePlanetVisual(visible);
	}
	
	/// <summary>
	/// The main menu panel is hidden while the camera animation is on and shown again when it is
	/// off.
	/// </summary>
	public void CameraAnim(bool on)
	{
		if(on)
			panelMenu.SetActive(false);
		else
			panelMenu.SetActive(true);
	}
	
	public void SetMMButtons(bool ON)
	{
		// Hiding happens at once; showing waits one second in the coroutine, which is started by
		// name.
		if(!ON)
			mmButtons.SetActive(ON);
		else
			StartCoroutine("TurnONMenuButtons");
	}
	
	IEnumerator TurnONMenuButtons()
	{
		yield return new WaitForSeconds(1f);
		mmButtons.SetActive(true);
	}
}
