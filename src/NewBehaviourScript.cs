using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Space is pressed.
    /// </summary>
    public GameLogic.Prop.SpiralRotate spiralRotate;
    private static System.Action cd;
    public Transform center;
    public Transform other;
    // Start is called before the first frame update
    void Start()
    {
        
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Runs once per key press, since GetKeyDown is true only on the frame the key goes
            // down; the callback logs on finish.
            spiralRotate.DoSpiralRotate(center, other, 10, 1, () => { Debug.Log("complete"); });
               
        }
    }
}
