/*
 * Turns a 3D AudioSource into a 2D one whose volume and stereo pan follow the hero's position in
 * the x-y plane. Init reads the source's min and max distance, then widens both and sets
 * spatialBlend to 0, so Unity's own attenuation no longer applies. Each Update computes a distance
 * factor and a pan value. The factor drives ManagedSound's externalVolumeFactor, and
 * OnAudioFilterRead applies the pan to the sample buffer.
 */
using UnityEngine;

public class TwoDSoundControlRelativeToCharacter : MonoBehaviour
{
    public Transform character;
    public ManagedSound managedSound;
    public float maxDistance = 1.0f;
    public float panValue = 0.5f;
    public bool init = false;
    public float minDistance = 0.0f;
    public float distance = 0.0f;
    public bool cantDisable;
    public float _distanceFactor = 1.0f;
    private AudioSource source;
    public float _maxMinDiff = 0;
    public bool _shouldCalculateDistanceFactor = false;
    public float temp_data;

    public bool process = true;

    void OnEnable()
    {
    }

    void Awake()
    {
        if (init == false)
        {
            Init();
        }
    }

    public void SetProcess(int _process)
    {
        if (_process == 1)
        {
            process = true;
        }

        else
        {
            process = false;
        }
    }


    public void Init()
    {
        character = GameObject.Find("Hero").transform;
        // The hero's rotation is copied only once, so transform.right, which is used for panning,
        // matches the hero's facing at this moment.
        transform.rotation = character.rotation;
        managedSound = GetComponent<ManagedSound>();
        source = GetComponent<AudioSource>();

        minDistance = source.minDistance;
        maxDistance = source.maxDistance;
        _maxMinDiff = maxDistance - minDistance;

        // A distance factor is computed only when max exceeds min, which keeps the division in
        // Update from dividing by zero.
        if (_maxMinDiff > 0)
        {
            _shouldCalculateDistanceFactor = true;
        }

        // Pushes Unity's rolloff out of range, so only the script's volume factor affects
        // loudness.
        source.minDistance = source.maxDistance = 50000.0f;
        source.spatialBlend = 0;

        init = true;
    }

    public void ReInit(GameObject _orig)
    {
        _orig.SetActive(true);
        TwoDSoundControlRelativeToCharacter _origScript = _orig.GetComponentInChildren<TwoDSoundControlRelativeToCharacter>();
        _maxMinDiff = _origScript.maxDistance - _origScript.minDistance;
        if (_maxMinDiff > 0)
        {
            _shouldCalculateDistanceFactor = true;
        }

        // Restarts the sound with a half-second fade when it has stopped, except during the first
        // two seconds of play.
        if (managedSound.source.isPlaying == false && Time.time > 2f)
        {
            managedSound.PlayAndFade(0.5f);
        }
    }

    public void Stop()
    {
        if (managedSound != null)
        {
            managedSound.Stop();
        }
    }

    void Update()
    {
      if (character != null && process == true)
      {
          //for now we'll ignore character rotation..?
          Vector3 charPosition = new Vector3(character.position.x, character.position.y, 0f);
          Vector3 emitterPosition = new Vector3(transform.position.x, transform.position.y, 0f);

          /* *** v1 *** */
          distance = Mathf.Clamp(Vector3.Distance(charPosition, emitterPosition), minDistance, maxDistance);
          /* ********** */

          /* *** v2 *** */
          if (_shouldCalculateDistanceFactor == true)
          {
              // With min 2, max 10 and a distance of 6, the factor is 0.5, which gives a volume
              // factor of 0.5.
              _distanceFactor = Mathf.Clamp01((distance - minDistance) / _maxMinDiff);
          }

          else
          {
              Debug.Log(transform.gameObject.name + "_shouldCalculateDistanceFactor = " + _shouldCalculateDistanceFactor);
          }
          /* ********** */

          panValue = (Mathf.Clamp(Vector3.Dot((charPosition - emitterPosition).normalized, transform.right), -1, 1) + 1) / 2;
          // The dot product of the direction to the hero with transform.right is mapped from -1..1
          // to 0..1. That value is then pulled toward the centre 0.5 by the square root of the
          // distance factor. With a factor of 0.25 and a raw value of 1, the pan is 0.75, so
          // nearby sounds stay close to the centre.
          panValue = Mathf.Lerp (0.5f, panValue, Mathf.Pow(_distanceFactor, 0.5f));

          managedSound.externalVolumeFactor = 1.0f - _distanceFactor;
      }
    }

    /// <summary>
    /// Runs on the audio thread and treats the buffer as interleaved stereo: even samples are
    /// scaled by panValue and odd samples by 1 - panValue. A pan of 0.75 leaves even samples at 75
    /// percent and odd samples at 25 percent. NaN results are discarded, and the buffer is left
    /// unchanged while the volume factor is zero.
    /// </summary>
    void OnAudioFilterRead(float[] data, int channels)
    {
        if (managedSound.externalVolumeFactor > 0.0f)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if ((i % 2) != 0)
                {
                    temp_data =  data[i] * (1 - panValue);
                    if (!float.IsNaN(temp_data))
                    {
                        data[i] = temp_data;
                    }
                }
                else
                {
                    temp_data = data[i] * panValue;
                    if (!float.IsNaN(temp_data))
                    {
                        data[i] = temp_data;
                    }
                }
            }
        }
    }


    void OnDestroy()
    {
        managedSound = null;
        source = null;
    }

}
