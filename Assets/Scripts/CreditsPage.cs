/*
 * Slides _MenuRoot in and out with timed Invoke steps, using position and chain fields inherited
 * from MenuPage. OpenShop activates the root 30 units below m_vOrgPos. After 0.7 s it targets
 * m_vOrgPos, and 0.9 s later it shows the chains and sets m_bActivated.
 */
using UnityEngine;

public class CreditsPage : MenuPage {
    void OpenShop()
    {
        _MenuRoot.SetActive(true);
        _MenuRoot.transform.localPosition = m_vOrgPos - Vector3.up * 30;
        m_vPosTarget = _MenuRoot.transform.localPosition;
        _Chains.SetActive(false);
        m_vChainsMaterialOffset = Vector2.zero;
        m_COBackChainMaterial.mainTextureOffset = m_vChainsMaterialOffset;
        Invoke("_Activate", 0.7f);
    }

    void _Activate()
    {
        m_vPosTarget = m_vOrgPos;
        Invoke("ShowBottomChains", 0.9f);
    }

    void CloseShop()
    {
        _Chains.SetActive(false);
        // Cancelling the pending ShowBottomChains keeps a close from being followed by the chains
        // reappearing.
        CancelInvoke("ShowBottomChains");
        m_vPosTarget = m_vOrgPos - Vector3.up * (30 + PercentDelta * 10);
        m_fSpeed = 0;
        Invoke("_CloseShop", 0.5f);
        m_bActivated = false;

    }

    void ShowBottomChains()
    {
        m_bActivated = true;
        _Chains.SetActive(true);
    }

    void _CloseShop()
    {
        _MenuRoot.SetActive(false);
    }

    
}
