/*
 * A butterfly that flies a random Catmull-Rom spline and can be tapped to be caught. Each Movement
 * method places it past an inset of the scene camera's extents, picks waypoints inside them and
 * starts a speed-based path. Finishing the path deactivates it and clears IsShown. A tap while the
 * game controller accepts input kills the path and hands the butterfly to the controller's Catch.
 * While enabled it sits in the help controller's list and pulses its scale as a hint, but is never
 * offered for help in the Picnic scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using Games.Picnic;
using UnityEngine;
using Zenject;

namespace Games.Batterfly
{
    public class BatterflyBatterfly : AbstractButton, IHelpObject
    {
        [Inject] private readonly SoundManager _soundManager;
        
        public bool IsShown { get; private set; }
        private const float MovementSpeed = 7f;

        private Tween helpTween;
        private Tween movementTween;
        
        private Transform cachedParent;
        
        private void Start()
        {
            cachedParent = transform.parent;
        }

        protected override void OnEnable()
        {
            // In the Picnic scene the collider is turned off, so taps never reach ButtonAction,
            // and the picnic movement methods do not turn it back on.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == LevelId.Picnic.ToString())
            {
                Collider.enabled = false;
            }
            base.OnEnable();
            SubscribeToHelpController();
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            UnsubscribeFromHelpController();
        }

        protected override void ButtonAction()
        {
            if (BaseGameController<BatterflyGameController>.Instance.IsInputEnabled)
            {
                // Kill(false) stops the path without completing it, so OnComplete does not run.
                // The object stays active, IsShown stays true and the flying sound continues until
                // SetCatched stops it. Disabling the collider blocks a second catch.
                movementTween.Kill(false);
                Collider.enabled = false;
                BaseGameController<BatterflyGameController>.Instance.Catch(this);
            }
        }

        public void MovementOnPicnicBack()
        {
            transform.localScale = Vector3.one * 0.3f;

            IsShown = true;
            gameObject.SetActive(true);
                
            // With SetSpeedBased the second DOPath argument is a speed in units per second, so
            // flight time depends on path length. Back flights use scale 0.3 and speed 4.9, and
            // front flights use 0.6 and 5.95.
            movementTween = transform
                .DOPath(GetPathOnPicnicBack(), 4.9f, PathType.CatmullRom, PathMode.TopDown2D)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetOptions(false)
                .SetLookAt(0.01f)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    IsShown = false;
                });
        }

        public void MovementOnPicnicFront()
        {
            transform.localScale = Vector3.one * 0.6f;
            
            IsShown = true;
            gameObject.SetActive(true);

            movementTween = transform
                .DOPath(GetPathOnPicnicFront(), 5.95f, PathType.CatmullRom, PathMode.TopDown2D)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetOptions(false)
                .SetLookAt(0.01f)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    IsShown = false;
                });
        }
        
        public void Movement()
        {
            // The sound is keyed by the object's name, so OnComplete and SetCatched can stop it by
            // that name.
            _soundManager.PlaySfx("gameBatterfly_flying", name);
            
            transform.localScale = Vector3.one;

            IsShown = true;
            gameObject.SetActive(true);

            Collider.enabled = true;
            // SetOptions(false) keeps the path open, and SetLookAt(0.01f) turns the butterfly to
            // face a point just ahead on the path.
            movementTween = transform
                .DOPath(GetPath(), MovementSpeed, PathType.CatmullRom, PathMode.TopDown2D)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetOptions(false)
                .SetLookAt(0.01f)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    IsShown = false;
                    _soundManager.StopSound(SoundKeyType.tag, name, 0f);
                });
        }

        private Vector3[] GetPathOnPicnicBack()
        {
            // Half extents minus 2 give the waypoint bounds. For example, a 40 by 30 view gives
            // width 18 and height 13. The start is then at y 17 with x in ±22, three waypoints
            // fall in x ±18 and y 0 to 13, and the last waypoint sits at y 16.
            var width = BaseGameController<PicnicController>.Instance.SceneCamera.ScreenExtents.width / 2 - 2f;
            var height = BaseGameController<PicnicController>.Instance.SceneCamera.ScreenExtents.height / 2 - 2f;

            transform.position = new Vector3((width + 4f) * Random.Range(-1f, 1f),
                height + 4f, transform.position.z);

            var path = new Vector3[4];
            path[0] = new Vector3(Random.Range(-width, width), Random.Range(0, height), transform.position.z);
            path[1] = new Vector3(Random.Range(-width, width), Random.Range(0, height), transform.position.z);
            path[2] = new Vector3(Random.Range(-width, width), Random.Range(0, height), transform.position.z);
            path[3] = new Vector3(Random.Range(-width, width), height + 3f, transform.position.z);

            return path;
        }
        
        private Vector3[] GetPathOnPicnicFront()
        {
            var width = BaseGameController<PicnicController>.Instance.SceneCamera.ScreenExtents.width / 2 - 2f;
            var height = BaseGameController<PicnicController>.Instance.SceneCamera.ScreenExtents.height / 2 - 2f;

            // Integer Random.Range(0, 2) returns 0 or 1, so each sign is a coin flip and the start
            // is one of four corner points 4 units beyond the waypoint bounds.
            transform.position = new Vector3((width + 4f) * (Random.Range(0, 2) == 0 ? -1 : 1),
                (height + 4f) * (Random.Range(0, 2) == 0 ? -1 : 1), transform.position.z);

            var path = new Vector3[4];
            path[0] = new Vector3(Random.Range(-width, width), Random.Range(-height, height), transform.position.z);
            path[1] = new Vector3(Random.Range(-width, width), Random.Range(-height, height), transform.position.z);
            path[2] = new Vector3(Random.Range(-width, width), Random.Range(-height, height), transform.position.z);
            path[3] = new Vector3(Random.Range(-width, width), height + 3f, transform.position.z);

            return path;
        }

        private Vector3[] GetPath()
        {
            var width = BaseGameController<BatterflyGameController>.Instance.SceneCamera.ScreenExtents.width / 2 - 2f;
            var height = BaseGameController<BatterflyGameController>.Instance.SceneCamera.ScreenExtents.height / 2 - 2f;

            var signs = new List<int>() {-1, 1};
            // Start x is anywhere across the widened span and y is above or below by a random
            // sign. The exit point picks its own sign independently, so the butterfly may leave on
            // the same side it entered.
            transform.position = new Vector3(Random.Range(-(width + 4f), (width + 4f)),
                (height + 4f) * signs.GetRandomItem(), transform.position.z);

            var path = new Vector3[5];
            path[0] = new Vector3(Random.Range(-width, width), Random.Range(-height, height), transform.position.z);
            path[1] = new Vector3(Random.Range(-width, width), Random.Range(-height, height), transform.position.z);
            path[2] = new Vector3(Random.Range(-width, width), Random.Range(-height, height), transform.position.z);
            path[3] = new Vector3(Random.Range(-width, width), Random.Range(-height, height), transform.position.z);
            path[4] = new Vector3(Random.Range(-width, width), (height + 4f) * signs.GetRandomItem(), transform.position.z);

            return path;
        }
        
        public void ResetParent()
        {
            // Undoes the reparenting done during a catch, using the parent cached in Start.
            // Clearing IsShown makes HelpAvailable return false.
            transform.SetParent(cachedParent);
            transform.localPosition = Vector3.zero;
            IsShown = false;
        }
        
        public void SetCatched()
        {
            _soundManager.StopSound(SoundKeyType.tag, name, 0f);
        }

        public bool HelpAvailable
        {
            get
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == LevelId.Picnic.ToString())
                {
                    return false;
                }
                return IsShown;
            }
        }
        
        /// <summary>
        /// Four yoyo loops of 0.3 seconds make two pulses up to 1.2 and back to the starting scale.
        /// On completion it schedules itself again after 1 second, so the hints repeat until
        /// HideHelp.
        /// </summary>
        public void ShowHelp()
        {
            helpTween = transform
                .DOScale(Vector3.one * 1.2f, 0.3f)
                .SetLoops(4, LoopType.Yoyo).OnComplete(() =>
                {
                    Invoke(nameof(ShowHelp), 1f);
                    helpTween = null;
                });
        }

        public void HideHelp()
        {
            // CancelInvoke drops any pending repeat. The tween is killed and the scale reset only
            // while a pulse is running, because between pulses helpTween is null.
            CancelInvoke(nameof(ShowHelp));
            if (helpTween != null)
            {
                helpTween.Kill(false);
                transform.DOScale(Vector3.one, 0.05f);
            }
        }
        
        public void SubscribeToHelpController()
        {
            // Called from OnEnable and undone in OnDisable, so a butterfly deactivated at the end
            // of its path also leaves the help list.
            HelpController.HelpObjects.Add(this);
        }

        public void UnsubscribeFromHelpController()
        {
            HelpController.HelpObjects.Remove(this);
        }
    }
}
