/*
 * A guard drone that may act only once a player transform is found. It turns friendly fire off and
 * triggers its turret animation when shooting.
 */
using UnityEngine;

public class GuardTurret : GuardDrone
{
    public Animator turretAnimator;

    public GuardTurret() { }

    public void Start()
    {
        if(CheckForPlayerTransform())
        {
            canAct = true;
        }

        friendlyFire = false;
    }

    public override void ShootAnim()
    {
        base.ShootAnim();
        turretAnimator.SetTrigger("CanShoot");
    }
}
