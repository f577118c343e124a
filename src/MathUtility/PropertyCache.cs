/*
 * Gives the inherited HGV members LT and AT the public names Evaluate and Clear, passing every
 * argument straight through.
 */
using System;

namespace CALLEMEX.MathUtility
{
    public sealed class PropertyCache : HGV
    {
        public void Clear()
        {
            AT();
        }

        public T Evaluate<T>(string name, Func<T> calculate)
        {
            return LT(name, calculate);
        }
    }
}
