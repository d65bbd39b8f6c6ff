/*
 * Plays character sounds through ManagedSound fields, driven by per-frame and event calls from the
 * character. The footstep sound starts in Start and is then faded in or out by run speed, with its
 * pitch scaled to speed; its clip is swapped when the ground object's Surface changes. Jump,
 * landing and flying sounds are chosen by grounded state and vertical velocity, and _isGrounded,
 * set by PlayJumpLandSound, gates the footstep logic.
 */
using UnityEngine;

public class KnightAudioController : MonoBehaviour
{
    public ManagedSound footstepSound;
    public ManagedSound jumpSound;
    public ManagedSound jumpFlyingSound;
    public ManagedSound damageSound;
    public ManagedSound throwSound;
    public ManagedSound lanceSounds;
    public ManagedSound armorPickup;
    
    private Surface _currentSurface;
    private GameObject _collisionObject;
    private Ground _ground;
    private CharacterController2D _controller2d;
    private bool _isGrounded = true;

    void Awake()
    {
        _controller2d = gameObject.GetComponent<CharacterController2D>();
        
    }

    void Start()
    {
        // Footsteps start at Start; later calls only fade, re-pitch or swap this sound.
        footstepSound.PlayAtIndex(0, true, true, false);
    }

    public void PlayFootstepSound(float runSpeed)
    {
        if(footstepSound == null)
        {
            return;
        }

        CheckGroundSurface();

        if(_isGrounded)
        {
            // Fades in only from fully silent and out only from full volume, so calls made
            // mid-fade do not restart a fade.
            if( runSpeed > 0 && footstepSound.fadeVolumeFactor == 0)
            {
                footstepSound.FadeIn(0.5f);
            }
            else if( runSpeed < 0.01f && footstepSound.fadeVolumeFactor == 1)
            {
                footstepSound.FadeOut(.4f);
            }

            // Speed 0.5 gives pitch 0.95; speeds above 1 clamp to 1.2.
            footstepSound.source.pitch = Mathf.Lerp(0.7f, 1.2f, Mathf.Clamp01(runSpeed));
        }
    }

    public void PlayJumpLandSound(bool isGrounded)
    {
        // Stored before the early return, so footsteps follow the grounded state even when no jump
        // sound plays.
        _isGrounded = isGrounded;

        if (jumpSound == null || jumpSound.source.isPlaying)
        {
            return;
        }

        if (isGrounded)
        {
            CheckGroundSurface();
            jumpSound.PlayAtIndex(1);
            return;
        }

        jumpSound.PlayAtIndex(0);
        footstepSound.FadeOut(0.4f);
    }
    
    public void PlayArmorPickupSound()
    {
        if(armorPickup != null)
        {
            armorPickup.Play();
        }
    }

    public void PlayThrowSound()
    {
        throwSound.Play();
    }

    public void PlayKillSound()
    {
        if(footstepSound.fadeVolumeFactor > 0)
        {
            footstepSound.FadeOut(0);
        }

        if(damageSound != null)
        {
            damageSound.PlayAtIndex(2);
        }
    }

    public void PlayDamageSound(bool armorOn)
    {
        if (!armorOn)
        {
            damageSound.PlayAtIndex(2);
            return;
        }

        // The integer Random.Range excludes its upper bound, so armored hits use index 0 or 1,
        // while unarmored hits and deaths use index 2.
        damageSound.PlayAtIndex(Random.Range(0, 2));
    }

    public void PlayFlyingSound(float jumpVelocity)
    {
        if (jumpFlyingSound == null)
        {
            return;
        }

        // Starts above 200 and pauses below 100; between the two, e.g. at 150, the current state
        // is kept.
        if (jumpVelocity > 200 && (!jumpFlyingSound.source.isPlaying || jumpFlyingSound.isPaused))
        {
            jumpFlyingSound.PlayAndFade(0.3f);
            return;
        }

        if (jumpVelocity < 100 && jumpFlyingSound.source.isPlaying && !jumpFlyingSound.isPaused)
        {
            jumpFlyingSound.FadeAndPause(0.8f);
        }
    }

    void CheckGroundSurface()
    {
        _collisionObject = _controller2d.collisionState.groundCollisionObject;
        if (_collisionObject == null)
        {
            return;
        }

        _ground = _collisionObject.GetComponent<Ground>();
        if (_ground != null)
        {
            // Restarts the clip when the surface changes or the source has stopped, using the
            // Surface value cast to int as the clip index.
            if (_currentSurface != _ground.surface ||
                (footstepSound.source != null && !footstepSound.source.isPlaying))
            {
                _currentSurface = _ground.surface;
                footstepSound.PlayAtIndex((int)_currentSurface, true, false, true);
            }
        }
    }
}
