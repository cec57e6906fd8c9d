/*
 * Timed weapon event that steps through PLAYER_ARMS values. Each reset moves on to the next arm
 * and stores the current local time as a DateTime.ToBinary value, and the event ends once it
 * passes value 11.
 */
using System;
using GameSupport;

[Serializable]
public class ModelEvent{
    public GameSupport.PLAYER_ARMS playerArm { get; set; }
    public bool isOverEvent { get; set; }
    public bool isShowEvent { get; set; }
    public long dateTime { get; set; }
    public ModelEvent()
    {

    }
    /// <summary>
    /// Starts a fresh event at DUAL_PISTOL, shown and not over, stamped with the current time.
    /// </summary>
    public ModelEvent(bool isOverEvent)
    {
        playerArm = GameSupport.PLAYER_ARMS.DUAL_PISTOL;
        isOverEvent = false;
        isShowEvent = true;
        dateTime = DateTime.Now.ToBinary();
    }
    public void SetShowEvent ( bool  isShow){
        isShowEvent = isShow;
    }
    public void OnResetTime()
    {
        dateTime = DateTime.Now.ToBinary();
    }
    public void OnResetEvent()
    {
        isOverEvent = false;
        isShowEvent = true;
        int nextArm = (int)playerArm;
        nextArm++;
        // Example: from arm value 5 the event moves to 6. From 11 the next value is 12, so the
        // event is set to NUCLEAR_GUN, marked over and hidden.
        if (nextArm > (int)GameSupport.PLAYER_ARMS.NUCLEAR_GUN)
        {
            playerArm = GameSupport.PLAYER_ARMS.NUCLEAR_GUN;
            isOverEvent = true;
            isShowEvent = false;
        }
        else {
            playerArm = (GameSupport.PLAYER_ARMS)nextArm;
        }
        dateTime = DateTime.Now.ToBinary();
    }

}
