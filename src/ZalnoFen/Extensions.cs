/*
 * Vector wrappers in which each component is a MaybeFloat that can be used or ignored. Mask builds
 * a fresh vector, taking each component from the stored MaybeFloat when its useValue is set and
 * from the passed vector otherwise. Neither struct changes the vector it is given.
 */
using System;
using UnityEngine;

namespace ZalnoFen
{
    [Serializable]
    public struct MaybeVector2
    {
        public MaybeFloat x;
        public MaybeFloat y;

        public MaybeVector2(Vector2 v)
        {
            x = new MaybeFloat(v.x);
            y = new MaybeFloat(v.y);
        }

        public MaybeVector2(float x, float y)
        {
            this.x = new MaybeFloat(x);
            this.y = new MaybeFloat(y);
        }

        /// <summary>
        /// Example: x is used with value 5 and y is not used, so Mask(new Vector2(1, 2)) returns
        /// (5, 2).
        /// </summary>
        public Vector2 Mask(Vector2 v)
        {
            return new Vector2(x.useValue ? x.value : v.x, y.useValue ? y.value : v.y);
        }
    }

    [Serializable]
    public struct MaybeVector3
    {
        public MaybeFloat x;
        public MaybeFloat y;
        public MaybeFloat z;

        public MaybeVector3(Vector3 v)
        {
            x = new MaybeFloat(v.x);
            y = new MaybeFloat(v.y);
            z = new MaybeFloat(v.z);
        }

        public MaybeVector3(float x, float y, float z)
        {
            this.x = new MaybeFloat(x);
            this.y = new MaybeFloat(y);
            this.z = new MaybeFloat(z);
        }

        /// <summary>
        /// Works the same as the 2D Mask, one component at a time: only z used at 0 turns (1, 2, 3)
        /// into (1, 2, 0).
        /// </summary>
        public Vector3 Mask(Vector3 v)
        {
            return new Vector3(x.useValue ? x.value : v.x, y.useValue ? y.value : v.y, z.useValue ? z.value : v.z);
        }
    }
}
