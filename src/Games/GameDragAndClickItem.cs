/*
 * Turns the base class's drop and click outcomes into two hooks: RightAction for a match, and
 * WrongAction followed by GoToOriginPos otherwise. A failed drop still counts as right when Target
 * accepts the item's id.
 */
using DG.Tweening;
using UnityEngine;

namespace Games
{
    public class GameDragAndClickItem<T, U> : AbstractDragAndClickItem<T, U> where U : AbstractDragAndDropTarget<T>
    {
        protected virtual U Target => null;

        protected virtual void RightAction(U target) { }

        protected virtual void WrongAction() { }

        protected override void OnTargetPlace(U target)
        {
            RightAction(target);
        }

        protected override void OnTargetPlaceFailed()
        {
            if (Target != null)
            {
                if (Target.Compare(_id))
                {
                    RightAction(Target);
                }
                else
                {
                    WrongAction();
                    GoToOriginPos();
                }

            }
            else
            {
                WrongAction();
                GoToOriginPos();
            }
        }

        protected override void OnClick()
        {
            // OnClick reads Target without a null check, so clickable subclasses must override
            // Target.
            if (Target.Compare(_id))
            {
                RightAction(Target);
            }
            else
            {
                WrongAction();
                GoToOriginPos();
            }
        }
    }
}
