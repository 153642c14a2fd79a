/*
 * Base for hub rooms, with empty Enter and Exit and a facing direction of 0 until a subclass
 * overrides them.
 */
using UnityEngine;


public class Hub : Room {

    public ZoomCam zoom;
    protected Name exitTo;

    protected override void Enter()
    {
    }

    public override void Exit(Name toRoom)
    {
    }

    public virtual void SetFacingDir(int dir)
    {

    }

    public virtual int GetFacingDir()
    {
        return 0;
    }
}
