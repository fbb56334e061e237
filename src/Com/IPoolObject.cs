/*
 * Contract for pooled objects, each exposing one method to release itself.
 */
using UnityEngine;

namespace Com
{
    public interface IPoolObject
    {
        void ReleaseObject();
    }
}
