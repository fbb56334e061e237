/*
 * Moves a caterpillar horizontally across the screen on a randomly chosen waypoint row. The
 * direction flips every pass, and the look changes each time. When a pass finishes it spawns
 * again, and Spawn only proceeds while the game is Started. A tap stops the movement and hands off
 * to the base handling, which hides the caterpillar and schedules the next spawn.
 */
namespace Games.Caterpillar
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DG.Tweening;
    using UnityEngine;

    public class CaterpillarCaterpillar : CaterpillarClickableObject
    {
        const float MovementSpeed = 1.5f;

        [SerializeField]
        Transform rootObj;
        [SerializeField]
        List<Transform> wps = new List<Transform>();
        [SerializeField]
        List<GameObject> objs = new List<GameObject>();

        float spawnBorder;
        Tween tween;
        int lastDirection;
        Transform lastWp;
        GameObject lastObj;

        void Start()
        {
            // A random sign. OnSpawn negates it before its first use, so the first pass direction
            // is still random.
            lastDirection = UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1;
            // Two units past half the screen width, so each pass starts and ends off screen.
            spawnBorder = BaseGameController<CaterpillarGameController>.Instance.SceneCamera.ScreenExtents.width / 2f + 2;
        }

        protected override void OnSpawn()
        {
            if (lastObj != null)
            {
                lastObj.SetActive(false);
            }
            // Skipping the previous object changes the look each spawn; a single entry is kept
            // for every spawn.
            lastObj = objs.Where(lookObject => lookObject != lastObj || objs.Count == 1).ToList().GetRandomItem();
            lastObj.SetActive(true);

            Collider.enabled = true;
            isShown = true;
            gameObject.SetActive(true);

            lastDirection = -lastDirection;

            // Excludes the previous waypoint, so at least two waypoints are needed after the first
            // spawn.
            lastWp = wps.Where(waypoint => waypoint != lastWp).ToList().GetRandomItem();

            // Mirrors the visuals to face the travel direction. Example: direction 1 starts at the
            // right border, moves toward −spawnBorder, and uses x scale −1.
            rootObj.localScale = new Vector3(-lastDirection, 1, 1);
            SelfTransform.localScale = Vector3.one;
            SelfTransform.position = new Vector3(spawnBorder * lastDirection, lastWp.position.y, lastWp.position.z);

            tween = SelfTransform
                .DOMoveX(-spawnBorder * lastDirection, MovementSpeed)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    isShown = false;
                    Spawn();
                });
        }
        protected override void Hide()
        {
            base.Hide();

            isShown = false;
            SelfTransform.DOScale(Vector3.zero, 0.2f).OnComplete(() => gameObject.SetActive(false));
        }

        protected override void ButtonAction()
        {
            // Killing without completing skips the OnComplete respawn; the base ButtonAction
            // schedules the next spawn after spawnDelay instead.
            tween.Kill(false);
            base.ButtonAction();
        }
    }
}
