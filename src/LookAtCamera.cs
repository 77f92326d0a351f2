using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private Camera m_Cam;
    // Start is called before the first frame update
    void Start()
    {
        m_Cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        
        transform.LookAt(m_Cam.transform.position);
        
    }
}
