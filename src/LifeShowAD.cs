/*
 * Requests an ad of kind 2 with a configured index at one lifecycle point, chosen by m_type. Each
 * hook checks m_type, so only the selected one fires. In UPDATE mode the request repeats on a
 * countdown of m_ADTime seconds.
 */
using UnityEngine;

public enum LifeType
{
    AWAKE,
    START,
    UPDATE,
    ONENABLE,
    ONDISABLE,
    ONDESTROY
}

public class LifeShowAD : MonoBehaviour
{
    [SerializeField] public LifeType m_type;
    [SerializeField] public float m_ADTime;
    [SerializeField] public int m_ADIndex;
    float CountTime;

    private void Awake()
    {
        // The countdown starts full, so the first UPDATE request comes after m_ADTime seconds, not
        // on the first frame.
        CountTime = m_ADTime;
        if (m_type == LifeType.AWAKE)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, m_ADIndex, string.Empty);
        }
    }

    private void OnEnable()
    {
        if (m_type == LifeType.ONENABLE)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, m_ADIndex, string.Empty);
        }
    }

    private void Start()
    {
        if (m_type == LifeType.START)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, m_ADIndex, string.Empty);
        }
    }

    private void Update()
    {
        if (m_type != LifeType.UPDATE)
        {
            return;
        }
        CountTime -= Time.deltaTime;

        if (CountTime <= 0)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, m_ADIndex, string.Empty);
            // Resetting to m_ADTime drops any overshoot: with m_ADTime 5 and a frame ending at
            // -0.1, the next request still waits a full 5 seconds. A zero or negative m_ADTime
            // requests on every frame.
            CountTime = m_ADTime;
        }
    }

    private void OnDisable()
    {
        if (m_type == LifeType.ONDISABLE)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, m_ADIndex, string.Empty);
        }
    }

    private void OnDestroy()
    {
        if (m_type == LifeType.ONDESTROY)
        {
            SDKManager.GetInstance().AdShowRequest_Unity(2, m_ADIndex, string.Empty);
        }
    }
}
