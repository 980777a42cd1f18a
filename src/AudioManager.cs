/*
 * Central sound player that persists across scene loads. The first instance becomes the static
 * Instance, restores the saved on/off preference from PlayerPrefs and applies it, and any later
 * copy destroys itself. Gameplay code calls its public methods, and each plays a configured clip
 * through its own AudioSource, so sounds on different sources can overlap. The on/off switch mutes
 * the active AudioSources and toggles two sets of button objects, and the isSoundOn flag it keeps
 * also gates the move, jump and switch-weapon sounds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    [Header("PlayerSound")]
    [Space(10)]
    public AudioClip[] weaponSounds;
    public AudioSource gunAudio;
    public AudioSource jumpAudio;
    public AudioSource moveAudio;
    public AudioSource switchWeaponAudio;

    [Header("Effect")]
    [Space(10)]
    public AudioClip[] explosionSounds;
    public AudioSource boomExplosionAudio;
    public AudioSource metrolExplosionAudio;
    public AudioSource vehicleExplosionAudio;

    [Header("Enemy")]
    [Space(10)]
    public AudioClip[] enemySounds;
    public AudioSource enemyHitAudio;
    public AudioSource enemyDeadAudio;
    public AudioSource enemyAlarmAudio;
    public AudioClip soundHelicopter;
    public AudioSource helicopterAudio;

    [Header("GamePlay")]
    [Space(10)]
    public AudioClip backgroundSound;
    public AudioClip stageSound;
    public AudioSource backgroundAudio;

    public AudioClip winGameSound;
    public AudioClip gameOverSound;
    public AudioSource endGameAudio;

    [Header("UIGame")]
    [Space(10)]
    public AudioClip buttonClickSound;
    public AudioSource buttonClickAudio;

    public AudioClip coinRunSound;
    public AudioSource coinRunAudio;

    public AudioClip bonusSound;
    public AudioSource bonusAudio;

    public AudioSource shopAudio;

    //Sound Buttons
    public GameObject[] soundOnButtons;
    public GameObject[] soundOffButtons;

    /// <summary>
    /// Current on/off state; SetSound updates it together with the saved PlayerPrefs value.
    /// </summary>
    private bool isSoundOn;

    private static AudioManager instance;
    public static AudioManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // The first AudioManager to wake claims the singleton and is kept across scenes; any later
        // one is destroyed at once, so only one set of sources is kept.
        if (instance == null)
        {
            instance = this;
            isSoundOn = GetSoundData();
            SetSound(isSoundOn);
            DontDestroyOnLoad(gameObject);
        }
        else DestroyImmediate(gameObject);
    }

    /// <summary>
    /// On becomes off and off becomes on, and the new state is saved.
    /// </summary>
    public void ChangeSound()
    {
        SetSound(!isSoundOn);
    }

    /// <summary>
    /// Pauses rather than stops each active source, so ResumeSound can continue each one from where
    /// it was.
    /// </summary>
    public void StopSound()
    {
        AudioSource[] listAudio= FindObjectsOfType<AudioSource>();
        foreach(AudioSource ac in listAudio)
        {
            ac.Pause();
        }
    }

    public void ResumeSound()
    {
        AudioSource[] listAudio = FindObjectsOfType<AudioSource>();
        foreach (AudioSource ac in listAudio)
        {
            ac.UnPause();
        }
    }

    /// <summary>
    /// Saves the state, then mutes the AudioSources that are active now; sources enabled later are
    /// not touched by this call. If soundOnButtons is empty, the method returns before it touches
    /// either button array.
    /// </summary>
    private void SetSound(bool _isSoundOn)
    {
        isSoundOn = _isSoundOn;
        SetSoundData(isSoundOn);
        AudioSource[] listAudio = FindObjectsOfType<AudioSource>();
        foreach (AudioSource audio in listAudio)
        {
            audio.mute = !isSoundOn;
        }

        if (soundOnButtons.Length == 0) return;

        for (int i = 0; i < soundOnButtons.Length; i++)
        {
            soundOnButtons[i].SetActive(isSoundOn);
        }

        for (int i = 0; i < soundOffButtons.Length; i++)
        {
            soundOffButtons[i].SetActive(!isSoundOn);
        }
    }

    /// <summary>
    /// Maps each weapon to a fixed slot of weaponSounds: Pistol 0, AK 1, AKS 2, ShotGun 3, Mortal
    /// 4. The AK plays at half volume, and weapons not listed, such as Grenade, play nothing.
    /// PlayOneShot lets rapid shots overlap on the one gunAudio source.
    /// </summary>
    public void SoundWeaponPlayer(Weapon wp)
    {
        switch (wp)
        {
            case Weapon.Pistol:
                gunAudio.PlayOneShot(weaponSounds[0], 1f);
                break;
            case Weapon.AK:
                gunAudio.PlayOneShot(weaponSounds[1], 0.5f);
                break;
            case Weapon.AKS:
                gunAudio.PlayOneShot(weaponSounds[2], 1f);
                break;
            case Weapon.ShotGun:
                gunAudio.PlayOneShot(weaponSounds[3], 1f);
                break;
            case Weapon.Mortal:
                gunAudio.PlayOneShot(weaponSounds[4], 1f);
                break;
        }
    }

    /// <summary>
    /// Starts the footstep source only when it is not already playing, so calling this every frame
    /// does not restart it.
    /// </summary>
    public void SoundMovePlayer()
    {
        if (isSoundOn)
        {
            if (!moveAudio.isPlaying)
            {
                moveAudio.Play();
            }
        }
    }

    /// <summary>
    /// Pause keeps the playback position, so the next SoundMovePlayer continues from there.
    /// </summary>
    public void StopSoundMovePlayer()
    {
        if (moveAudio.isPlaying)
        {
            moveAudio.Pause();
        }
    }

    public void SoundJumpHitGroundPlayer()
    {
        if (isSoundOn)
        {
            jumpAudio.Play();
        }
    }

    public void SoundSwitchWeapon()
    {
        if (isSoundOn)
        {
            switchWeaponAudio.Play();
        }
    }

    public void SoundExplosionBoom()
    {
        boomExplosionAudio.PlayOneShot(explosionSounds[0]);
    }

    public void SoundExplosionVehicle()
    {
        vehicleExplosionAudio.PlayOneShot(explosionSounds[1], 2f);
    }

    public void SoundExplosionMetrol()
    {
        metrolExplosionAudio.PlayOneShot(explosionSounds[2]);
    }

    public void SoundEnemyHit()
    {
        enemyHitAudio.PlayOneShot(enemySounds[0]);
    }

    public void SoundEnemyDead()
    {
        enemyDeadAudio.PlayOneShot(enemySounds[1]);   
    }

    public void SoundEnemyAlarm()
    {
        enemyAlarmAudio.PlayOneShot(enemySounds[2]);
    }

    /// <summary>
    /// Skips the call while the helicopter source reports it is playing, so repeated calls do not
    /// stack copies.
    /// </summary>
    public void SoundHelicopter()
    {
        if(!helicopterAudio.isPlaying)
            helicopterAudio.PlayOneShot(soundHelicopter);
    }

    /// <summary>
    /// Swapping the clip and calling Play restarts the shared background source;
    /// SoundStageBackground uses the same source, so only one of the two tracks plays at a time.
    /// </summary>
    public void SoundBackground()
    {
        backgroundAudio.clip = backgroundSound;
        backgroundAudio.Play();
    }

    public void SoundStageBackground()
    {
        backgroundAudio.clip = stageSound;
        backgroundAudio.Play();
    }

    public void StopSoundBackground()
    {
        backgroundAudio.Stop();
    }

    public void SoundGameOver()
    {
        endGameAudio.clip = gameOverSound;
        endGameAudio.Play();
    }

    public void SoundWinGame()
    {
        endGameAudio.clip = winGameSound;
        endGameAudio.Play();
    }

    public void SoundButtonClick()
    {
        buttonClickAudio.PlayOneShot(buttonClickSound);
    }

    public void SoundCoinRun()
    {
        coinRunAudio.PlayOneShot(coinRunSound);
    }

    public void SoundBonus()
    {
        bonusAudio.PlayOneShot(bonusSound);
    }

    public void SoundShop()
    {
        shopAudio.Play();
    }

    /// <summary>
    /// The preference is stored as 1 for on and 0 for off. On first run the key is missing, so it
    /// writes 1 and sound starts on.
    /// </summary>
    private bool GetSoundData()
    {
        if (PlayerPrefs.HasKey("isSoundOn"))
        {
            return PlayerPrefs.GetInt("isSoundOn") == 1;
        }
        else
        {
            PlayerPrefs.SetInt("isSoundOn", 1);
            return true;
        }
    }

    private void SetSoundData(bool _isSoungOn)
    {
        PlayerPrefs.SetInt("isSoundOn", _isSoungOn ? 1 : 0);
    }
}
