using UnityEngine;

public class Bullet : MonoBehaviour
{
    public static Bullet Instance;
    /// <summary>
    /// Only the last awakened bullet is kept in Instance.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }

    //自动回收
    private void AutoRecycle()
    {
        BulletsPool.GetInstance().RecycleObj(this.gameObject);
        // Moves the recycled object to a fixed off-screen position.
        this.transform.position = new Vector3(201, -137, -137);
    }

    /// <summary>
    /// Every enable, including activation inside GetObj, sends the object back to the pool and hides
    /// it two seconds later.
    /// </summary>
    public void OnEnable()
    {
        Invoke("AutoRecycle", 2);
    }
}
