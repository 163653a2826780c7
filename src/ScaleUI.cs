using UnityEngine;

/// <summary>
/// Start and Update are empty; attaching this has no effect.
/// </summary>
public class ScaleUI : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
