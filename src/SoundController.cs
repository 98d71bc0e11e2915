using UnityEngine;

//contain all sounds and play them when called
public class SoundController : MonoBehaviour
{
	public static SoundController i;

	/// <summary>
	/// All game sounds 
	/// </summary>
	public AudioClip spinningSound;
	public AudioClip newRecordSound;
	public AudioClip winSound;
	public AudioClip newLevelSound;


	/// <summary>
	/// Sound source for spinning sound
	/// </summary>
	private AudioSource spinning;

	/// <summary>
	/// Sound source for all other sounds 
	/// </summary>
	private AudioSource sounds;

	void Awake()
	{
		if (i == null)
		{
			i = this;
		}
		else
		{
			Destroy(gameObject);
		}

		spinning = gameObject.AddComponent<AudioSource>();
		sounds = gameObject.AddComponent<AudioSource>();
		spinning.clip = spinningSound;
	}

	/// <summary>
	/// Plays the spinning sound.
	/// </summary>
	public void playSpinningSound() //play spinning audio
	{
		if (!PlayerController.Player.Data.sounds) //check sounds enabled setting
		{
			return;
		}
		spinning.loop = true; //loop audio
		spinning.Play(); //start spinning sound
	}

	/// <summary>
	/// Sets the pitch from R.P.M.
	/// </summary>
	public void setPitchFromRPM(float rpm)
	{
		if (!PlayerController.Player.Data.sounds) //check sounds enabled setting
		{
			return;
		}
		if (GameController.exitDialogVisible) //dialog visible check volume
		{
			spinning.volume = 0; //stop sound
		}
		else //otherwise return volume to 1 to play sound again
		{
			spinning.volume = 1;
		}
		spinning.pitch = rpm / 300; //change pitch from spinner RPM. Just to fun
	}

	/// <summary>
	/// Plays new spins count record sound.
	/// </summary>
	public void playNewRecord()
	{
		if (!PlayerController.Player.Data.sounds) //check if sounds are on
		{
			return;
		}
		sounds.clip = newRecordSound; //select loaded source track
		sounds.Play(); //play
	}

	/// <summary>
	/// Plays win sound.
	/// </summary>
	public void playWin()
	{
		if (!PlayerController.Player.Data.sounds) //check if sounds are on
		{
			return;
		}
		sounds.clip = winSound; //select loaded source track
		sounds.Play(); //play
	}

	/// <summary>
	/// Plays new level award sound.
	/// </summary>
	public void playNewLevel()
	{
		if (!PlayerController.Player.Data.sounds) //check if sounds are on
		{
			return;
		}
		sounds.clip = newLevelSound; //select loaded source track
		sounds.Play();
	}
}
