/*
 * Places four corner sprites from two opposite corners. LU and RD take the given positions, LD
 * takes LU's x with RD's y, and RU takes RD's x with LU's y, all at RD's z.
 */
using UnityEngine;

public class AUICrossHairAuto : MonoBehaviour
{
	public UISprite m_kSprLU;
    public UISprite m_kSprLD;
    public UISprite m_kSprRU;
    public UISprite m_kSprRD;
    public UISprite m_kSprDot;
    public Vector3 m_kTarget;

    public void SetPositon(Vector3 kPosLU, Vector3 kPosRD)
    {
        m_kSprLU.transform.localPosition  = kPosLU;
        m_kSprRD.transform.localPosition  = kPosRD;
        m_kSprLD.transform.localPosition  = new Vector3(kPosLU.x, kPosRD.y, kPosRD.z);
        m_kSprRU.transform.localPosition  = new Vector3(kPosRD.x, kPosLU.y, kPosRD.z);
    }
  
}
