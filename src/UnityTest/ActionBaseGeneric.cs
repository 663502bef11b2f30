/*
 * Typed base for comparers: the object overload casts the value to T and forwards it, and T is
 * reported as the only accepted type.
 */
using System;

namespace UnityTest
{
    public abstract class ActionBaseGeneric<T> : ActionBase
    {
        protected override bool UseCache
        {
            get
            {
                return true;
            }
        }

        protected abstract bool Compare( T objVal );

        protected override bool Compare( object objVal )
        {
            return Compare( (T)objVal );
        }

	public override Type[] GetAccepatbleTypesForA()
	{
		return new Type[] { typeof( T ) };
	}

        public override Type GetParameterType()
        {
            return typeof( T );
        }
    }
}
