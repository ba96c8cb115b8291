/*
 * Plays one-shot FMOD UI sounds and announcer or character voice lines from a single persistent
 * manager. Start keeps the first manager as the static singleton, destroys any later copy, and
 * keeps the survivor across scene loads. Each play method maps its enum to an event path through a
 * private switch, then starts and at once releases the instance. It stores the newest handle in
 * the shared static inst_ui and returns it.
 */
using UnityEngine;
using FMOD;
using FMODUnity;
using FMOD.Studio;

public class audio_UiManager : class_audiotools
{

	public static EventInstance inst_ui;

	void Start()
	{
		// The check runs in Start, so instance stays unset until the first manager has started. A
		// duplicate found then removes its whole GameObject and returns before reaching
		// DontDestroyOnLoad.
		if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);
	}

	public EventInstance playUI(TKFM.audioUI _ui)
	{
		// audioUI.none plays nothing and yields a null handle, which callers must allow for.
		if (_ui != TKFM.audioUI.none)
		{
			inst_ui = createInstance(getUiEvent(_ui));
			inst_ui.start();
			// Releasing right after start lets FMOD free the instance once it finishes, so the
			// returned handle is only useful while the sound is still playing.
			inst_ui.release();
			return inst_ui;
		}
		return null;
	}

	public EventInstance playVoAnnouncer(TKFM.voAnnouncerUI _ui)
	{
		inst_ui = createInstance(getVoAnnUIEvent(_ui));
		inst_ui.start();
		inst_ui.release();
		return inst_ui;
	}


	public EventInstance playCharSel(PlayerCharacter _char)
	{
		inst_ui = createInstance(getCharSel(_char));
		inst_ui.start();
		inst_ui.release();

		print(getVoCharEvent(_char));
		// Random and the enum default skip the voice line, so for them the returned handle is the
		// generic select sound; any other character returns its voice line instead.
		if (_char != PlayerCharacter.Random && _char != default(PlayerCharacter))
		{
			inst_ui = createInstance(getVoCharEvent(_char));
			inst_ui.start();
			inst_ui.release();
		}

		return inst_ui;
	}

	public EventInstance playTimerCountdown()
	{
		inst_ui = createInstance("event:/ui/ui_countdown");
		inst_ui.start();
		inst_ui.release();
		return inst_ui;
	}

	public EventInstance playSuddenDeath()
	{
		inst_ui = createInstance("event:/ui/ui_countdown");
		inst_ui.start();
		inst_ui.release();
		// inst_ui is overwritten here, so the caller gets the announcer line rather than the
		// countdown.
		inst_ui = createInstance("event:/vo/announcer/gameplay/knockoff_vo_ann_suddenDeath");
		inst_ui.start();
		inst_ui.release();
		return inst_ui;
	}

	public static audio_UiManager instance = null;
	/// <summary>
	/// Returns the same path for every character; the argument is not used.
	/// </summary>
	private string getCharSel(PlayerCharacter _char)
	{
		return "event:/ui/ui_charSel";
	}

	private string getVoAnnUIEvent(TKFM.voAnnouncerUI _line)
	{
		switch (_line) {
			case TKFM.voAnnouncerUI.playMenu:		return "event:/vo/announcer/ui/knockoff_vo_ann_playMenu_01_01";
			case TKFM.voAnnouncerUI.galleryMenu:	return "event:/vo/announcer/ui/knockoff_vo_ann_galleryMenu_01_01";
			case TKFM.voAnnouncerUI.settingsMenu:	return "event:/vo/announcer/ui/knockoff_vo_ann_settingsMenu_01_01";
			default: 								return "event:/vo/announcer/ui/knockoff_vo_ann_playMenu_01_01";
		}
	}

	private string getVoCharEvent(PlayerCharacter _line)
	{
		switch (_line) {
			case PlayerCharacter.Cardgames:		return "event:/vo/characters/cards_ace/ace_select";
			case PlayerCharacter.CosmicLad: 	return "event:/vo/characters/cosmo_cosmo/cosmo_select";
			case PlayerCharacter.Fencergal: 	return "event:/vo/characters/fencerGal_saito/saito_select";
			case PlayerCharacter.MagicalGirl: 	return "event:/vo/characters/magicalGirl_miyuki/miyuki_select";
			case PlayerCharacter.Mecha: 		return "event:/vo/characters/mecha_jiro/jiro_select";
			case PlayerCharacter.Ninja: 		return "event:/vo/characters/ninja_daisuke/daisuke_select";
			case PlayerCharacter.PsyFighter: 	return "event:/vo/characters/psy_driver/driver_select";
			case PlayerCharacter.Sports: 		return "event:/vo/characters/sports_judai/judai_select";
			// Characters without a case, Random included, fall back to this announcer line;
			// playCharSel never plays it for Random or the default value, though its print still
			// logs it.
			default: 							return "event:/vo/announcer/ui/knockoff_vo_ann_charOne_01_01";
		}
	}

	private string getUiEvent(TKFM.audioUI _ui)
	{
		switch (_ui) {
			case TKFM.audioUI.hover_1:		return "event:/ui/ui_menu_hover_1";
			case TKFM.audioUI.hover_2:		return "event:/ui/ui_menu_hover_2";
			case TKFM.audioUI.sel_1:		return "event:/ui/ui_menu_select_1";
			case TKFM.audioUI.menu_fight:	return "event:/ui/menu_fight";
			case TKFM.audioUI.menu_settings:return "event:/ui/menu_settings";
			default:						return "event:/ui/ui_menu_1_1";
		}
	}
}
