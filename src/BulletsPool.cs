/*
 * Reuses GameObjects loaded from Resources, grouped by name in a singleton created on first use.
 * GetObj activates and hands out the first parked object for a name; if none is parked, it
 * instantiates the cached prefab, loading it first when needed. RecycleObj deactivates an object
 * and parks it under its current name, so an object only comes back from GetObj for a name if its
 * name still matches that name.
 */
using System.Collections.Generic;
using UnityEngine;
//池对象管理类
public class BulletsPool
{
    //单例
    private static BulletsPool instance;


    //记录对应抽屉里面 有哪些对象
    //key 对象名（同时也是抽屉名）   value 抽屉（对象）
    private Dictionary<string, List<GameObject>> pool;
    //缓存从Resources中加载的预设体
    private Dictionary<string, GameObject> prefabs;

    //构造函数（初始化）
    private BulletsPool()
    {
        pool = new Dictionary<string, List<GameObject>>();
        prefabs = new Dictionary<string, GameObject>();
    }

    //创建静态方法
    public static BulletsPool GetInstance()
    {
        if (instance == null)
        {
            instance = new BulletsPool();
        }
        return instance;
    }

    //外部调用取出子弹
    //通过对象名来取
    public GameObject GetObj(string objName)
    {
        GameObject obj = null;
        //首先判断有没有对应的子弹抽屉 并且要判断抽屉中是否有子弹
        if (pool.ContainsKey(objName) && pool[objName].Count > 0)
        {
            //取出物体
            obj = pool[objName][0];
            //激活物体
            obj.SetActive(true);
            //把子弹从池子中移除（否则会一直涨）
            pool[objName].Remove(obj);

            //返回物体
            return obj;
        }

        //走到这，说明没有
        //为了提高效率，使用了  缓存机制
        GameObject resObj = null;

        //如果缓存中有，我们直接得到，不需要再去加载了
        if (prefabs.ContainsKey(objName))
            resObj = prefabs[objName];
        else//如果缓存中没有
        {
            //去加载
            resObj = Resources.Load<GameObject>(objName);
            prefabs.Add(objName, resObj);
        }

        //实例化子弹
        obj = GameObject.Instantiate(resObj);
        //重命名
        obj.name = objName;//将预设体名字作为物体名字

        // A newly made object is returned without SetActive, so it keeps its prefab's active
        // state, and it enters the pool only when RecycleObj is called on it.
        return obj;
    }

    //外部调用放回子弹
    public void RecycleObj(GameObject obj)
    {
        //隐藏
        obj.SetActive(false);
        
        //如果词典中有这个抽屉
        if (pool.ContainsKey(obj.name))
            //在抽屉中添加一个对象
            pool[obj.name].Add(obj);
        //如果没有
        else
            //抽屉中新放入对象
        {
            // The first recycle of a name creates its list, so a name has a list only after one of
            // its objects has been returned.
            pool.Add(obj.name, new List<GameObject>() { obj });
        }

    }
}
