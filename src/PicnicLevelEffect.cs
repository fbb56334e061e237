/*
 * A scene effect tagged with a LevelId that can be switched on or off through
 * IPicnicLevelEffectObject, changing the GameObject only when its state differs.
 */
using UnityEngine;

public class PicnicLevelEffect : MonoBehaviour, IPicnicLevelEffectObject
{
    [SerializeField]
    LevelId _levelID;
    public LevelId ID
    {
        get
        {
            return _levelID;
        }
    }

    #region Public

    public void SetActive(bool active)
    {
        if (this.gameObject.activeSelf != active)
        {
            this.gameObject.SetActive(active);
        }
    }

    #endregion
}
