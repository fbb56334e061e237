/*
 * Animates one pump stroke: an air bubble follows a waypoint path into the tire and shrinks, then
 * the wheel scale is tweened. Move starts the coroutine. IsMoving stays true until the bubble is
 * reset, so callers can look for an idle instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class RoadPapaPimp : MonoBehaviour
{
    [Inject]  private readonly SoundManager _soundManager;
    
    [SerializeField] private List<Transform> wps = new List<Transform>();
    [SerializeField] private Transform       airBubble;
    private                  Vector3         airStartPos;

    [SerializeField] private Transform carWheel;
    [SerializeField] private float     baseTime = 2;
    private                  bool      isMoving = false;

    private Vector3[] airPath
    {
        // The path is rebuilt from the waypoints' local positions on each read.
        get { return wps.Select(waypoint => waypoint.localPosition).ToArray(); }
    }

    public bool IsMoving
    {
        get { return isMoving; }
    }

    private void Start()
    {
        // The start position is saved here so that each run can put the bubble back at the end.
        airStartPos = airBubble.localPosition;
    }

    public void Move(bool isLastTap, float maxPimpCount)
    {
        StartCoroutine(MoveAir(isLastTap, maxPimpCount));
    }

    IEnumerator MoveAir(bool isLastTap, float maxPimpCount)
    {
        isMoving = true;
        
        // With the default baseTime of 2, the delays come to 0.6 + 1.6 + 0.5 = 2.7 s per stroke.
        yield return new WaitForSeconds(0.6f);
        _soundManager.PlaySfx("gameRoad_carTirePump");
        airBubble.DOLocalPath(airPath, baseTime, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetEase(Ease.OutSine)
            .SetLookAt(0.01f, Vector3.left, Vector3.up);

        airBubble.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(baseTime * 0.8f);
        airBubble.DOScale(Vector3.zero, baseTime * 0.2f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(baseTime * 0.2f+0.1f);
        // Any earlier wheel tween is stopped first so the two scale tweens do not conflict.
        carWheel.DOKill();
        if (isLastTap)
        {
            var scale = carWheel.localScale.x;
            // The current X scale is taken before the tween; with maxPimpCount 5 the final scale
            // is that value plus 0.08.
            carWheel.DOScale(Vector3.one, 0.5f).OnComplete(() => { carWheel.DOScale(scale + (0.4f / maxPimpCount), 0.5f); });
        }
        else
        {
            // The wheel swells to 1.1 over 0.5 s, then returns to 1 over 0.2 s.
            carWheel.DOScale(Vector3.one*1.1f, 0.5f).OnComplete(() => { carWheel.DOScale(Vector3.one, 0.2f); });
        }

        airBubble.localPosition = airStartPos;
        isMoving = false;
    }
}
