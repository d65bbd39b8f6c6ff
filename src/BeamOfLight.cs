/*
 * Brings a beam of light down over the hero on the take-up narrative event. Once the beam has
 * grown in, it lifts the hero off screen and then raises the level end event.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class BeamOfLight : MonoBehaviour
{
  Transform _transform;
  GameObject _view;
  Transform _viewTransform;

  float _halfHeight;
  float _beamTop;
  CameraController2D _cameraController;

  void Start()
  {
    _transform = transform;
    _view = _transform.GetChild(0).gameObject;
    _viewTransform = _view.transform;

    var bounds = _view.GetComponent<SpriteRenderer>().bounds;
    _halfHeight = bounds.extents.y;
    _cameraController = GameObject.Find("ArcadeCamera").GetComponent<Camera>().GetComponent<CameraController2D>();

    _view.SetActive(false);
    Events.instance.AddListener<NarrativeEvent>(OnNarrativeEvent);
  }

  void OnNarrativeEvent(NarrativeEvent e)
  {
    if (e.name == NarrativeEvents.TimTakeUp)
    {
      // The coroutine is started by name, so renaming it breaks this call.
      StartCoroutine("DelayThenBringInBeam");
    }
  }

  IEnumerator DelayThenBringInBeam()
  {
    yield return new WaitForSeconds(0.5f);
    PositionBeam();
    AnimateIn();
  }

  void PositionBeam()
  {

    var timPosition = LevelManager.Instance.tim.transform.position;
    var cameraBounds = _cameraController.viewBounds;

    // With a view top of 300 and a half-height of 100, the beam sits at 220.
    _beamTop = cameraBounds.max.y + 20 - _halfHeight;
    _transform.position = new Vector3(timPosition.x, _beamTop, 561f);
  }

  void AnimateIn()
  {
    _view.SetActive(true);
    // From() tweens from these values to the current ones, so over two seconds the beam slides and
    // stretches into place.
    _viewTransform.DOLocalMoveY(_halfHeight * 2, 2).From();
    _viewTransform.DOScaleY(0.01f, 2).From().OnComplete(LiftTimUp);
  }

  void LiftTimUp()
  {
    var timTransform = LevelManager.Instance.tim.transform;
    // The beam is at _beamTop, so the target is twice that plus 500: 940 for a top of 220.
    timTransform.DOMoveY(_transform.position.y + _beamTop + 500f, 6f).OnComplete(() => {
      Events.instance.Raise(new NarrativeEvent(NarrativeEvents.EndLevel, transform.position));
    });
  }

  void OnDestroy()
  {
    Events.instance.RemoveListener<NarrativeEvent>(OnNarrativeEvent);
  }
}
