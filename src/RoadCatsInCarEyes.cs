using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadCatsInCarEyes : MonoBehaviour
{
    [SerializeField] private List<tk2dSprite> _catEyesOpen;
    [SerializeField] private List<tk2dSprite> _catEyesClosed;

    private void Start()
    {
        StartCoroutine(EyeClosing());
    }

    /// <summary>
    /// Blinks for 0.1 s, then waits 2.1 s plus a fresh random 0–3 s, so blinks are 2.2–5.2 s apart.
    /// Each cycle starts a new coroutine.
    /// </summary>
    private IEnumerator EyeClosing()
    {
        yield return new WaitForSeconds(Random.Range(0f, 3f));
        _catEyesOpen.ForEach((eye) => eye.SetAlpha(0, 0.1f));
        _catEyesClosed.ForEach((eye) => eye.SetAlpha(1, 0.1f));
        yield return new WaitForSeconds(0.1f);
        _catEyesOpen.ForEach((eye) => eye.SetAlpha(1, 0.1f));
        _catEyesClosed.ForEach((eye) => eye.SetAlpha(0, 0.1f));
        yield return new WaitForSeconds(2.1f);
        StartCoroutine(EyeClosing());
    }

}
