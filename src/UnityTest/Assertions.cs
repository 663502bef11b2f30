/*
 * Evaluates assertion components: all in the scene, a single one, or those on a game object, each
 * routed to the array overload. Each check raises its counter; a false comparison sets hasFailed
 * and passes the component to its action's Fail.
 */
using System;
using UnityEngine;

namespace UnityTest
{
    public static class Assertions
    {
        public static void CheckAssertions()
        {
            var assertions = UnityEngine.Object.FindObjectsOfType( typeof( AssertionComponent ) ) as AssertionComponent[];
            CheckAssertions( assertions );
        }

        public static void CheckAssertions( AssertionComponent assertion )
        {
            CheckAssertions( new[] { assertion } );
        }

        public static void CheckAssertions( GameObject gameObject )
        {
            CheckAssertions( gameObject.GetComponents<AssertionComponent>() );
        }

        public static void CheckAssertions( AssertionComponent[] assertions )
        {
            // Non-debug builds skip everything, so counters stay unchanged.
            if( !Debug.isDebugBuild ) return;

            foreach( var assertion in assertions )
            {
                assertion.checksPerformed++;
                bool success = assertion.Action.Compare();
                if( !success )
                {
                    assertion.hasFailed = true;
                    assertion.Action.Fail( assertion );
                }
            }
        }
    }
}
