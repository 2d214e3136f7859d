/*
 * Contract for level objects that can be woken through one WakeUp call.
 */
using UnityEngine;

public interface ILevelSleepObj
{
    void WakeUp();
}
