using UnityEngine;

public class LoadAnimation : MonoBehaviour
{
    // Start is called before the first frame update
    public void Start()
    {
        
    }
    
}
