/*
 * Base class for the caterpillar game's tappable objects. Spawn calls the subclass's OnSpawn only
 * while the game is Started. A tap disables the collider, asks the game controller to launch a
 * butterfly at the object's position and re-spawns it after spawnDelay through Invoke. While
 * enabled, the object is registered with HelpController, which can pulse its scale whenever
 * isShown is true.
 */
namespace Games.Caterpillar
{
    using DG.Tweening;
    using UnityEngine;

    public abstract class CaterpillarClickableObject : AbstractButton, IHelpObject
    {
        Transform selfTransform;
        protected bool isShown;
        protected Tween helpTween;

        protected abstract void OnSpawn();

        /// <summary>
        /// Caches transform on first read.
        /// </summary>
        protected Transform SelfTransform
        {
            get
            {
                if (selfTransform == null)
                {
                    selfTransform = transform;
                }

                return selfTransform;
            }
        }

        [SerializeField]
        protected float spawnDelay = 2f;

        protected override void OnEnable()
        {
            base.OnEnable();

            SubscribeToHelpController();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            UnsubscribeFromHelpController();
        }

        public virtual void StartSpawn()
        {
            Spawn();
        }

        protected void Spawn()
        {
            if (BaseGameController<CaterpillarGameController>.Instance.State == BaseGameState.Started)
            {
                OnSpawn();
            }
        }

        protected virtual void Hide()
        {
            Collider.enabled = false;
        }

        protected override void ButtonAction()
        {
            Hide();

            BaseGameController<CaterpillarGameController>.Instance.ButterflySpawn(SelfTransform.position);
            // Invoke looks the method up by name, so renaming Spawn silently stops the respawn.
            Invoke("Spawn", spawnDelay);
        }

        public bool HelpAvailable
        {
            get { return isShown; }
        }

        public void ShowHelp()
        {
            // Uses the cached field, which is filled once SelfTransform has been read, as both
            // OnSpawn overrides do.
            helpTween = selfTransform
                .DOScale(Vector3.one * 1.2f, 0.3f)
                .SetLoops(4, LoopType.Yoyo)
                .OnComplete(() =>
                {
                    Invoke("ShowHelp", 1f);
                    helpTween = null;
                });
        }

        public void HideHelp()
        {
            CancelInvoke("ShowHelp");

            // The scale is only reset when a pulse is running. During the 1-second pause, only the
            // pending Invoke is cancelled.
            if (helpTween != null)
            {
                helpTween.Kill();
                selfTransform.DOScale(Vector3.one, 0.05f);
            }
        }

        public void SubscribeToHelpController()
        {
            HelpController.HelpObjects.Add(this);
        }

        public void UnsubscribeFromHelpController()
        {
            HelpController.HelpObjects.Remove(this);
        }
    }
}
