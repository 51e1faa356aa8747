/*
 * Keeps an arrow's trail behind in a bird and fades it: StartHiding moves it under the bird and
 * starts a countdown that Update turns into alpha until the renderer goes off. Setting Visible
 * ends any fade, returns the trail to its first parent at its old local position and shows or
 * hides it at full alpha.
 */
using UnityEngine;

// The arrow's trail: when the arrow sticks in a bird the trail stays with the bird and fades out
public class TrailDamping : MonoBehaviour
{
    public float _TimeHiding = 0.3f;

    private float m_fTimer = 0.0f;
    private Transform m_COParent;
    private Vector3 m_vLocalPos;

    public bool Visible
    {
        set
        {
            m_fTimer = 0.0f;
            if (m_COParent != null)
            {
                transform.parent = m_COParent;
                transform.localPosition = m_vLocalPos;
                m_COParent = null;
            }
            renderer.enabled = value;
            SetBlend(1.0f);
        }
    }

    void Update()
    {
        if (m_fTimer > 0.0f)
        {
            m_fTimer -= Time.deltaTime;
            // With _TimeHiding 0.3 and 0.12 left the alpha is 0.4.
            SetBlend(Mathf.Clamp01(m_fTimer / _TimeHiding));
            if (m_fTimer <= 0.0f)
            {
                renderer.enabled = false;
            }
        }
    }

    public void StartHiding(Bird coBird)
    {
        // Only the first call records the home parent, so a trail moved from bird to bird still
        // returns to its first parent.
        if (m_COParent == null)
        {
            m_COParent = transform.parent;
            m_vLocalPos = transform.localPosition;
        }
        transform.parent = coBird.transform;
        m_fTimer = _TimeHiding;
    }

    void SetBlend(float fPercent)
    {
        Color coColor = renderer.material.color;
        coColor.a = fPercent;
        renderer.material.color = coColor;
    }
}
