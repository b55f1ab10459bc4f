/*
 * Told by the TurnMgr each time the world clock moves on.
 */
public interface TurnMgrDelegate
{
    void onAdvanceWorldTime();
}
