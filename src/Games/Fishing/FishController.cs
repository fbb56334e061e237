/*
 * Fish type with no behaviour beyond BaseObjectInWater.
 */
using UnityEngine;

namespace Games.Fishing
{
    public class FishController : BaseObjectInWater
    {
    }
}
