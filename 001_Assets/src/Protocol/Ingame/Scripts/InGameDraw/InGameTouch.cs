/*
 * Feeds touch input into the shared FPSMouseInputValue singleton as drag input. TouchStart arms
 * Update; while any finger is down, Update keeps isDrag set and writes positionMouse and
 * deltaMouse from the first touch. When all fingers lift, the drag state and delta are cleared,
 * and Update stays idle until TouchStart is called again.
 */
using UnityEngine;

public class InGameTouch : MonoBehaviour
{
    private bool m_IsTouch;
    private bool m_IsDoubleTouch;

    public void TouchStart()
    {
        m_IsTouch = true;
    }

    void Update()
    {
        if (m_IsTouch == false)
        {
            return;
        }

        if (Input.touchCount > 0)
        {
            if (Input.touchCount > 1)
            {
                m_IsDoubleTouch = true;
            }

            Touch singleTouch = Input.GetTouch(0);
            // On the first frame of a drag, positionMouse is seeded from the touch point; during a
            // drag it is re-seeded only once, after a second finger appears.
            if (MonoSingletone<FPSMouseInputValue>.Instance.isDrag == false)
            {
                MonoSingletone<FPSMouseInputValue>.Instance.positionMouse = singleTouch.position;
            }
            else
            {
                if (m_IsDoubleTouch == true)
                {
                    MonoSingletone<FPSMouseInputValue>.Instance.positionMouse = singleTouch.position;
                    m_IsDoubleTouch = false;
                }
            }

            MonoSingletone<FPSMouseInputValue>.Instance.isDrag = true;

            FPSMouseInputValue.MyTouch newTouch = new FPSMouseInputValue.MyTouch();
            newTouch.position = singleTouch.position;
            newTouch.deltaPosition = (singleTouch.position - MonoSingletone<FPSMouseInputValue>.Instance.positionMouse) * 0.1F;
        }
        else
        {
            m_IsTouch = false;
            m_IsDoubleTouch = false;

            MonoSingletone<FPSMouseInputValue>.Instance.isDrag = false;

            MonoSingletone<FPSMouseInputValue>.Instance.deltaMouse = Vector3.zero;
        }

        if (MonoSingletone<FPSMouseInputValue>.Instance.isDrag == true)
        {
            // isDrag can only be true here when a touch exists this frame, because the no-touch
            // branch cleared it, so GetTouch(0) has a touch to return.
            Touch singleTouch = Input.GetTouch(0);

            MonoSingletone<FPSMouseInputValue>.Instance.deltaMouse = singleTouch.deltaPosition * MonoSingletone<FPSMouseInputValue>.Instance.deltaRatio;
            MonoSingletone<FPSMouseInputValue>.Instance.positionMouse = singleTouch.position;
        }
    }
}
