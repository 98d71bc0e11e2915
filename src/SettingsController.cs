using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour {

	public Sprite[] flags;
	public Image flagHolder;

	public Sprite musicOn;
	public Sprite musicOff;

	public Sprite soundOn;
	public Sprite soundOff;
	public Image soundsBtn;

	private bool langSelectLock; 
	private int currentSpriteID;

	[Space]
	public GameObject settingsContent;
	public GameObject instructionContent;
	public GameObject aboutContent;

	private GameObject selectedContent; //cache pressed button

	public Canvas localCanvas;

	// Use this for initialization
	void Start () {
		switch (LanguageManager.Instance.CurrentlyLoadedCulture.languageCode)
		{
		case "en":
			currentSpriteID = 0;
			flagHolder.sprite = flags[0];
			break;
		case "de":
			currentSpriteID = 1;
			flagHolder.sprite = flags[1];
			break;
		case "es":
			currentSpriteID = 3;
			flagHolder.sprite = flags[3];
			break;
		case "it":
			currentSpriteID = 5;
			flagHolder.sprite = flags[5];
			break;
		case "fr":
			currentSpriteID = 2;
			flagHolder.sprite = flags[2];
			break;
		case "pt-BR":
			currentSpriteID = 4;
			flagHolder.sprite = flags[4];
			break;
		default:
			currentSpriteID = 0;
			flagHolder.sprite = flags[0];
			break;
		}

		if (!PlayerController.Player.Data.sounds) //check if game sounds off and make button as disabled
		{
			soundsBtn.sprite = soundOff;
		}
	}

	/// <summary>
	/// Called on left arrow clicked. 
	/// Select previous language from container
	/// </summary>
	public void OnLangLeftClicked()
	{
		if (langSelectLock) //check locking
		{
			return;
		}
		langSelectLock = true;
		flagHolder.GetComponent<RectTransform>().DOLocalMove(new Vector3(-240, 0), 0.2f).OnComplete(() =>
		{
			flagHolder.GetComponent<RectTransform>().localPosition = new Vector3(240,0);
			if (currentSpriteID > 0)
			{ //need to change language down
				currentSpriteID--;
			}
			else
			{ //need to change language up
				currentSpriteID = flags.Length - 1;
			}
			flagHolder.sprite = flags[currentSpriteID]; //update flag in UI
			PlayerController.Player.Data.selectedLangID = currentSpriteID; //save selected ID
			flagHolder.GetComponent<RectTransform>().DOLocalMove(new Vector3(0, 0), 0.2f).OnComplete(() =>
			{
				setLangByID(currentSpriteID); //change language
				langSelectLock = false;
			});
			PlayerController.Save();
		});
	}

	/// <summary>
	/// Called on right arrow clicked.
	/// Select next language form container
	/// </summary>
	public void OnLangRightClicked()
	{
		if (langSelectLock) //check locking
		{
			return;
		}
		langSelectLock = true;
		flagHolder.GetComponent<RectTransform>().DOLocalMove(new Vector3(240, 0), 0.2f).OnComplete(() =>
		{
			flagHolder.GetComponent<RectTransform>().localPosition = new Vector3(-240,0);
			if (currentSpriteID < flags.Length - 1)
			{ //need to change language up
				currentSpriteID++;
			}
			else
			{ //need to change language down
				currentSpriteID = 0;
			}
			flagHolder.sprite = flags[currentSpriteID]; //update flag in UI
			PlayerController.Player.Data.selectedLangID = currentSpriteID; //save selected ID
			flagHolder.GetComponent<RectTransform>().DOLocalMove(new Vector3(0, 0), 0.2f).OnComplete(() =>
			{
				setLangByID(currentSpriteID); //change language
				langSelectLock = false;
			});
			PlayerController.Save();
		});
	}

	/// <summary>
	/// Called on back button clicked. 
	/// Return to game logic.
	/// </summary>
	public void OnBackClicked()
	{
		GameController.i.changeGameState(GameState.GAME); //return to game state
	}

	/// <summary>
	/// Pass localization system to language by ID.
	/// </summary>
	private void setLangByID(int id)
	{
		switch (id)
		{
			case 0:
				LanguageManager.Instance.ChangeLanguage("en");
				break;
			case 1:
				LanguageManager.Instance.ChangeLanguage("de");
				break;
			case 2:
				LanguageManager.Instance.ChangeLanguage("fr");
				break;
			case 3:
				LanguageManager.Instance.ChangeLanguage("es");
				break;
			case 4:
				LanguageManager.Instance.ChangeLanguage("pt-BR");
				break;
			case 5:
				LanguageManager.Instance.ChangeLanguage("it");
				break;
			default:
				LanguageManager.Instance.ChangeLanguage("en");
				break;
		}
	}

	/// <summary>
	/// Proccess on button sounds clicked.
	/// Changing state of all on scene's sounds.
	/// </summary>
	public void OnSoundClicked()
	{
		if (PlayerController.Player.Data.sounds) //sounds are on
		{
			PlayerController.Player.Data.sounds = false; //disable playersave
			soundsBtn.sprite = soundOff; //change button sprite
		}
		else
		{ //all other case
			PlayerController.Player.Data.sounds = true; //enable playersave
			soundsBtn.sprite = soundOn; //change button sprite
		}
		PlayerController.Save();
	}

	/// <summary>
	/// On instruction button clicked. 
	/// Hide current content and show instruction conent.
	/// </summary>
	public void OnInstructionClicked()
	{
		settingsContent.SetActive(false);
		selectedContent = instructionContent;
		selectedContent.SetActive(true);
	}
	
	/// <summary>
	/// On about button clicked.
	/// Hide current content and show about content.
	/// </summary>
	public void OnAboutClicked()
	{
		settingsContent.SetActive(false);
		selectedContent = aboutContent;
		selectedContent.SetActive(true);
	}
	
	/// <summary>
	/// On return to menu clicked. 
	/// Heide secondary content and show settings.
	/// Secondary content holds in selectedContent variable.
	/// </summary>
	public void OnReturnToMenuClicked()
	{
		selectedContent.SetActive(false);
		settingsContent.SetActive(true);
	}

	/// <summary>
	/// Shows the Settings canvas.
	/// </summary>
	public void Show()
	{
		localCanvas.enabled = true;
	}

	/// <summary>
	/// Hide the Settings canvas.
	/// </summary>
	public void Hide()
	{
		localCanvas.enabled = false;
	}
}
