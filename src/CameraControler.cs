/*
 * Drives the scene's Cinemachine virtual camera from player input. Holding Q or E spins its
 * orbital transposer. The mouse wheel zooms by changing the field of view, clamped to 10–90
 * degrees, and is ignored while the pointer is over building UI. It also tells the tutorial
 * whether the player has rotated the camera.
 */
using Cinemachine;
using UnityEngine;

public class CameraControler : MonoBehaviour, ToolTipCheck
{
    [Header("Cinemachine variables")]
    GameObject cineObject = null;
    CinemachineVirtualCamera cineVCamera;
    CinemachineOrbitalTransposer cineOrb;
    private float scrollamount = 10.0f;
    private bool m_Rotated = false;

    void Start()
    {
        cineObject = FindObjectOfType<CinemachineVirtualCamera>().gameObject;
        cineVCamera = cineObject.GetComponent<CinemachineVirtualCamera>();
        cineOrb = cineVCamera.GetCinemachineComponent<CinemachineOrbitalTransposer>();
        // Registers itself as the checker for tutorial tip index 5, which reads ThreshHoldCheck.
        Tutorial.Instance.GetTips[5].Checker = this;
    }

    void Update()
    {
        cameraRotate();
        CameraScroller();
    }

    void cameraRotate()
    {
        if (Input.GetKey(KeyCode.Q))
        {
            // The axis input is written every frame and set back to 0 in the else branch, so the
            // orbit stops as soon as neither key is held.
            cineOrb.m_XAxis.m_InputAxisValue = -0.1f;
            m_Rotated = true;
        }
        else if (Input.GetKey(KeyCode.E))
        {
            cineOrb.m_XAxis.m_InputAxisValue = 0.1f;
            m_Rotated = true;
        }
        else
        {
            cineOrb.m_XAxis.m_InputAxisValue = 0;
        }
    }
    void CameraScroller()
    {
        if (BuildingUI.Instance.IsOverUI()) return;

        // Scrolling up gives a positive delta and so lowers the field of view (zooms in); e.g. one
        // wheel notch at 60 fps changes it by 1 * -600 / 60 = -10 degrees.
        float _Scroll = (Input.mouseScrollDelta.y * -600) * Time.deltaTime;

        cineVCamera.m_Lens.FieldOfView += _Scroll;
        if (cineVCamera.m_Lens.FieldOfView < 10)
        {
            cineVCamera.m_Lens.FieldOfView = 10;
        }
        if (cineVCamera.m_Lens.FieldOfView > 90)
        {
            cineVCamera.m_Lens.FieldOfView = 90;
        }
    }

    /// <summary>
    /// Stays true once set, because nothing here resets m_Rotated.
    /// </summary>
    public bool ThreshHoldCheck()
    {
        return m_Rotated;
    }
}
