/*
 * Sets this object's Rigidbody drag to Drag when Scheduler fires Reduce, Timer after each impulse
 * ControlPlayer reports, and back to OriDrag on each new ball. StartTimer calls SetOriginal first,
 * removing a pending Reduce, so each shot restarts the delay.
 */
using UnityEngine;

public class SpeedCont : MonoBehaviour
{
    public float Timer = 4f;
    public float OriDrag = 0.1f;
    public float Drag = 1f;
    // Start is called before the first frame update
    void Start()
    {
        MonoSingleton<GameLogic.ControlPlayer>.Instance.OnAddForceEvnt += StartTimer;
        MonoSingleton<GameLogic.LevelManager>.Instance.OnNewBall += SetOriginal;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartTimer()
    {
        SetOriginal();
        Scheduler.Instance.AddTimer(Timer, false, Reduce);
    }

    private void Reduce()
    {
        GetComponent<Rigidbody>().drag = Drag;
    }

    private void SetOriginal()
    {
        GetComponent<Rigidbody>().drag = OriDrag;
        Scheduler.Instance.RemoveTimer(Reduce);
    }
}
