/*
 * Fills the ground area with randomly placed barriers, enemy cars and buildings. Start reads the
 * top speed of the active player car, derives the spawn area from the ground collider's bounds,
 * then spawns 150 barriers and enemyCount enemies. AddOneEnemy is hooked to an event in Awake and
 * unhooked in OnDestroy, so it can add one enemy later. Every random spawn goes through GetPos,
 * which retries until a sphere around a candidate point touches nothing on layerMask. The public
 * wall and interior building methods use the extents and height set in Start.
 */
using UnityEngine;

public class CreateBarrier : MonoBehaviour
{
    //地面碰撞器
    Collider ground;
    //小怪生成的预制体
    //生成的路障
    public GameObject[] barriers;
    //生成的敌方游戏车
    public GameObject[] enemys;
    //用来当做墙的建筑
    public GameObject[] buildingsSide;
    //场景里的各种建筑摆设
    public GameObject[] buildingsInside;
    //场景里的路障，敌人，建筑父物体
    //场景内生成的路障父物体
    public Transform barrierNote;
    //场景内生成的敌人父物体
    public Transform EnemyNote;
    //场景内生成的建筑摆设父物体
    public Transform buildingsNote;
    //限制不允许生成的位置，目前不让在路障以及建筑物上生成
    public LayerMask layerMask;
    //敌人的数量
    public int enemyCount;

    //地面包围盒的范围，向内收缩后作为生成区域
    private Vector3 extents;
    /// <summary>
    /// Vertical centre of the ground bounds. Walls sit at this height, and random spawns are raised
    /// 1 to 3 units above it.
    /// </summary>
    private float height;

    private void Awake()
    {
        // Paired with RemoveListener in OnDestroy so the event stops calling this component once
        // it is destroyed.
        EventCenter.AddListener(EType.AddOneEnemy, AddOneEnemy);
    }

    private void Start()
    {
        //找到玩家当前启用的游戏车，记录其最高速度
        Transform playerController = GameObject.FindGameObjectWithTag("PlayerController").transform;
        // Only the first active child supplies the speed. If no child is active, enemyMaxSpeed
        // stays 0.
        for (int i = 0; i < playerController.childCount; i++)
        {
            if (playerController.GetChild(i).gameObject.activeSelf)
            {
                enemyMaxSpeed = playerController.GetChild(i).GetComponent<CarController>().m_Topspeed;
                break;
            }
        }
        Debug.Log(enemyMaxSpeed);

        //获得地面碰撞器和相关碰撞体信息
        ground = GameObject.FindGameObjectWithTag("Ground").GetComponent<Collider>();
        // Trims 50 units from each side on x and z. The range is centred on the world origin, not
        // on the bounds centre. For example, a ground 1000 wide gives x from -450 to 450, before
        // GetPos trims a further 30 to 39.
        extents = ground.bounds.extents - new Vector3(50, 0, 50);
        height = ground.bounds.center.y;
        
        // Barriers are spawned before enemies, so enemy placement can avoid them when barriers are
        // on a layer in layerMask.
        RandomBarriers(150);
        RandomEnemyCar(enemyCount);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EType.AddOneEnemy, AddOneEnemy);
    }

    //增加一辆小怪
    public void AddOneEnemy()
    {
        // Spawns 1 unit above ground with a 3-unit clearance radius, smaller than the 10 used at
        // start.
        GameObject enemy = GameObject.Instantiate(enemys[UnityEngine.Random.Range(0, enemys.Length)], 
            GetPos(-extents.x, extents.x, -extents.z, extents.z, height + 1 * 1, 3), Quaternion.Euler(0, Random.Range(0, 360), 0), EnemyNote);
        //解决生成物体的名称问题，去掉Clone
        enemy.name = enemy.name.Split('(')[0];
        // Integer Random.Range excludes its upper bound, so each enemy is 10 to 79 below the
        // reference speed. A top speed of 200 gives 121 to 190.
        enemy.GetComponent<EnemyAI>().MaxSpeed = enemyMaxSpeed - Random.Range(10, 80);
    }

    //随机生成敌人
    private void RandomEnemyCar(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject enemy = GameObject.Instantiate(enemys[UnityEngine.Random.Range(0, enemys.Length)], 
                GetPos(-extents.x, extents.x, -extents.z, extents.z, height + 1 * 3, 10), Quaternion.Euler(0, Random.Range(0, 360), 0), EnemyNote);
            enemy.name = enemy.name.Split('(')[0];
            enemy.GetComponent<EnemyAI>().MaxSpeed = enemyMaxSpeed - Random.Range(10, 80);
        }
    }

    //随机生成路障
    private void RandomBarriers(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Barriers get a 10-unit clearance, sit 2 units above ground and have a random yaw.
            GameObject barrier = GameObject.Instantiate(barriers[UnityEngine.Random.Range(0, barriers.Length)], 
                GetPos(-extents.x, extents.x, -extents.z, extents.z, height + 1 * 2, 10), Quaternion.Euler(0, Random.Range(0, 360), 0), barrierNote);
        }
    }

    /// <summary>
    /// State shared by the four loops of CreateBuildingsSide: pos is the running centre along an
    /// edge, goX/goZ is the footprint of the latest building and preGoX/preGoZ that of the one
    /// before it.
    /// </summary>
    private float pos;
    private float preGoX;
    private float preGoZ;
    private float goX;
    private float goZ;
    //敌方游戏车的最高速度参考值
    private float enemyMaxSpeed;
    //生成外部的建筑物，即四个墙面
    public void CreateBuildingsSide()
    {
        //根据循环生成四个面，建筑物为bounds，需要减去它自身的偏移：BoxCollider.size.x 
        //生成上方面
        pos = -extents.x;

        // Places at most 200 buildings per edge. The stop test uses goX from the previously placed
        // building, which on the first pass comes from an earlier loop or call.
        for (int i = 0; i < 200; i++)
        {
            //当pos大于长度时阻止堆叠从而提前结束本次循序
            if (pos > extents.x - (goX / 2))
                break;

            GameObject go = GameObject.Instantiate(buildingsSide[UnityEngine.Random.Range(0, buildingsSide.Length)]);
            go.transform.SetParent(buildingsNote);
            goX = go.GetComponent<BoxCollider>().size.x;
            goZ = go.GetComponent<BoxCollider>().size.z;
            
            // The first centre is one width in from the edge, and each next centre moves by its
            // own width plus the previous width. Widths 20 then 30 starting at -450 give centres
            // -430 and -380.
            pos = i == 0 ? pos += goX : pos += goX + preGoX;

            // Pulled inward by the collider depth, then shifted 0 to 9 units back toward the top
            // edge.
            go.transform.position = new Vector3(pos, height, extents.z - goZ + Random.Range(0, 10));
            // Range(0, 2) returns 0 or 1, so the building faces 0 or 180 degrees.
            go.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 2) == 0 ? 180 : 0, 0);
            preGoX = goX;

            
        }
        
        //生成下方面
        pos = -extents.x;

        for (int i = 0; i < 200; i++)
        {
            if (pos > extents.x - (goX / 2))
                break;

            GameObject go = GameObject.Instantiate(buildingsSide[UnityEngine.Random.Range(0, buildingsSide.Length)]);
            go.transform.SetParent(buildingsNote);
            goX = go.GetComponent<BoxCollider>().size.x;
            goZ = go.GetComponent<BoxCollider>().size.z;

            pos = i == 0 ? pos += goX : pos += goX + preGoX;
            
            // Here the 0 to 9 unit offset moves further inward, unlike the top edge where it
            // points outward.
            go.transform.position = new Vector3(pos, height, -extents.z + goZ + Random.Range(0, 10));
            go.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 2) == 0 ? 180 : 0, 0);

            preGoX = goX;
        }

        //生成左方面
        pos = -extents.z;

        for (int i = 0; i < 200; i++)
        {
            if (pos > extents.z - (goZ / 2))
                break;

            GameObject go = GameObject.Instantiate(buildingsSide[UnityEngine.Random.Range(0, buildingsSide.Length)]);
            go.transform.SetParent(buildingsNote);
            // Left and right buildings are turned 90 degrees, so collider z becomes the depth
            // (goX) and collider x the length along the edge (goZ).
            goX = go.GetComponent<BoxCollider>().size.z;
            goZ = go.GetComponent<BoxCollider>().size.x;

            pos = i == 0 ? pos += goZ : pos += goZ + preGoZ;

            go.transform.position = new Vector3(-extents.x + goX - Random.Range(0, 10), height, pos);
            go.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 2) == 0 ? 90 : -90, 0);

            preGoZ = goZ;
        }

        //生成右方面
        pos = -extents.z;

        for (int i = 0; i < 200; i++)
        {
            if (pos > extents.z - (goZ / 2))
                break;

            GameObject go = GameObject.Instantiate(buildingsSide[UnityEngine.Random.Range(0, buildingsSide.Length)]);
            go.transform.SetParent(buildingsNote);
            goX = go.GetComponent<BoxCollider>().size.z;
            goZ = go.GetComponent<BoxCollider>().size.x;

            pos = i == 0 ? pos += goZ : pos += goZ + preGoZ;

            go.transform.position = new Vector3(extents.x - goX - Random.Range(0, 10), height, pos);
            go.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 2) == 0 ? 90 : -90, 0);

            preGoZ = goZ;
        }
    }

    //生成内部场景的建筑物摆设
    public void CreateBuildingsInside(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // The 50-unit clearance makes it likelier that GetPos runs out of tries as more pieces
            // are placed.
            GameObject go = GameObject.Instantiate(buildingsInside[UnityEngine.Random.Range(0, buildingsInside.Length)],
                GetPos(-extents.x, extents.x, -extents.z, extents.z, height + 1 * 1, 50), Quaternion.Euler(0, Random.Range(0, 360), 0), buildingsNote);
        }
    }
    
    //判断生成位置是否合理用来避免遮挡或者重叠
    Vector3 GetPos(float minX, float maxX, float minZ, float maxZ, float height, float radius)
    {
        //记录最后一次的生成位置
        Vector3 lastPos = new Vector3();

        //设置最大循环次数，避免一直位置不满足条件导致死循环
        for (int i = 0; i < 10; i++)
        {
            //生成新的位置
            Vector3 pos = new Vector3(UnityEngine.Random.Range((minX + Random.Range(30, 40)), (maxX - Random.Range(30, 40))), height, UnityEngine.Random.Range((minZ + Random.Range(30, 40)), (maxZ - Random.Range(30, 40))));

            //判空，当按位置没有碰撞的东西时生成才会返回，其他情况都会继续循环生成随机位置
            if (Physics.OverlapSphere(pos, radius, layerMask).Length == 0)
            {
                // Each bound is trimmed by its own 30 to 39 units per attempt. A point is accepted
                // only when the sphere of the given radius overlaps no collider in layerMask.
                return pos;
            }
            
            lastPos = pos;
        }

        // After 10 blocked attempts the last candidate is still returned, so callers always get a
        // point but it may overlap something.
        return lastPos;
    }
    
}
