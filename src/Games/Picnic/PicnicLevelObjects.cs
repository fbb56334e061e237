/*
 * Serializable pairing of a level id with the plaid products that belong to that level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Games.Picnic
{
    [System.Serializable]
    public class PicnicLevelObjects
    {
        public LevelId Levelid;
        public List<PicnicProductOnPlaid> LevelObjects;
    }
}
