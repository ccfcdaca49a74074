/*
 * Places pooled marker objects for effect pictures and panoramas on the plan, and draws a browsing
 * route as a LineRenderer through pooled point markers. Markers are keyed by picture Id in two
 * dictionaries so later calls can highlight, dim or recycle them. Recycled objects go back to a
 * queue and pool parent for their kind, and CreateObj takes from that queue before it instantiates
 * a new one. Awake must run first, since it builds the dictionaries and queues and finds the pool,
 * list and line transforms under the grandparent transform. The route keeps lengthOfLineRenderer
 * as the next line index, which DrawNewLine advances and DeleteRecordItem resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;


public class PlanEffectManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the latest instance; other code reaches the manager through it.
    /// </summary>
    public static PlanEffectManager Instance;
    public GameObject effectItem;
    public GameObject panoramaItem;
    public GameObject recordingItem;
    public RenderTexture renderText;
    EffectPicture effectPicture;
    Transform pool;
    Transform effectPool;
    Transform panoramaPool;
    Transform recordingPool;

    Transform effectPicList;
    Transform panoPicList;
    Transform recordingList;

    /// <summary>
    /// Maps a picture Id to its effect marker, so an Id that is already present is not created
    /// again.
    /// </summary>
    Dictionary<int, GameObject> effectItemDict;
    Dictionary<int, GameObject> panoItemDict;

    /// <summary>
    /// Recycled markers waiting for reuse, one queue per kind, filled by DequeuePool and drained by
    /// CreateObj.
    /// </summary>
    Queue<GameObject> effectQueue;
    Queue<GameObject> panoQueue;
    Queue<GameObject> recordingQueue;

    LineRenderer lineRenderer;
    Material lineMateril;
    /// <summary>
    /// Next index to write in lineRenderer; it must equal the number of positions already set, so
    /// DrawNewLine and DeleteRecordItem keep it in step with positionCount.
    /// </summary>
    int lengthOfLineRenderer = 0;

    void Awake() {
        Instance = this;
        effectItemDict = new Dictionary<int, GameObject>();
        panoItemDict = new Dictionary<int, GameObject>();
        effectQueue = new Queue<GameObject>();
        panoQueue = new Queue<GameObject>();
        recordingQueue = new Queue<GameObject>();

        // All lookups are relative to the grandparent, so this component must sit two levels below
        // the object that holds the Pool and List children.
        this.pool = this.transform.parent.parent.Find("Pool");
        this.effectPool = this.pool.Find("EffectPool");
        this.panoramaPool = this.pool.Find("PanoramaPool");
        this.recordingPool = this.pool.Find("RecordingPool");

        this.effectPicList = this.transform.parent.parent.Find("List/EffectPicList");
        this.panoPicList = this.transform.parent.parent.Find("List/PanoPicList");
        this.recordingList = this.transform.parent.parent.Find("List/RecordingList");

        Transform navLineTra = this.transform.parent.parent.Find("List/LineRenderer");
        // The renderer is added at runtime and starts with no positions until DrawNewLine grows
        // it.
        this.lineRenderer = navLineTra.gameObject.AddComponent<LineRenderer>();
        this.lineMateril = Resources.Load<Material>("Line/Materils/line");
        this.lineRenderer.material = this.lineMateril;
        // RGB (1, 160/255, 22/255) gives an orange route line.
        this.lineRenderer.material.color = new Color(1f, 160 / 255f, 22 / 255f);
        this.lineRenderer.startWidth = 0.06f;
        this.lineRenderer.endWidth = 0.06f;
        this.lineRenderer.positionCount = 0;
        this.lineRenderer.sortingOrder = 1;


    }

    public bool SetEffectActive {
        set {
            if (this.effectPicture.PanoId == 0) {
                this.effectItem.gameObject.SetActive(value);
            } else {
                this.panoramaItem.gameObject.SetActive(value);
            }
        }
    }

    //生成列表
    public void CreateList(List<EffectPicture> effectList, int belongView) {
        for (int i = 0; i < effectList.Count; i++) {
            this.CreateEffectPicItem(effectList[i], belongView);
        }
 
    }

    /// <summary>
    /// 0 hides both lists, 1 shows only effect markers and 2 shows only panorama markers; any other
    /// value leaves visibility unchanged.
    /// </summary>
    public void OpenPicItemList(int belongView) {
        switch (belongView) {
            case 0:
                this.effectPicList.gameObject.SetActive(false);
                this.panoPicList.gameObject.SetActive(false);
                break;
            case 1:
                this.effectPicList.gameObject.SetActive(true);
                this.panoPicList.gameObject.SetActive(false);
                break;
            case 2:
                this.effectPicList.gameObject.SetActive(false);
                this.panoPicList.gameObject.SetActive(true);
                break;
        }
    }

    public void HideEffectAndPanPicList() {
        this.effectPicList.gameObject.SetActive(false);
        this.panoPicList.gameObject.SetActive(false);
    }

    //生成效果图点
    public void CreateEffectPicItem(EffectPicture effectPicture, int belongView) {
        // Any belongView other than 1, including 0, is treated as a panorama.
        if (belongView == 1) { //效果图
            if (!this.effectItemDict.ContainsKey(effectPicture.Id)) {
                GameObject createEffectItem = CreateObj(effectItem, this.effectQueue, effectPicList);
                this.SetItemPosition(createEffectItem, effectPicture);
                this.effectItemDict.Add(effectPicture.Id, createEffectItem);
            }
        } else { //全景图
            if (!this.panoItemDict.ContainsKey(effectPicture.Id)) {
                GameObject createPanoItem = CreateObj(panoramaItem, this.panoQueue, panoPicList);
                this.SetItemPosition(createPanoItem, effectPicture);
                this.panoItemDict.Add(effectPicture.Id, createPanoItem);
            }
        }
    }

    //生成浏览路线
    public void CreateRecordingItem(List<NavNode> navNodelist) {
        this.effectPicList.gameObject.SetActive(false);
        this.panoPicList.gameObject.SetActive(false);

        Vector3 vectorZero = Vector3.zero;
        // Each node is passed as a one-element array, so DrawNewLine never drops a point and every
        // node becomes one line vertex and one marker.
        foreach (NavNode node in navNodelist) {
            Vector3[] v = new Vector3[1] { node.Position };
            this.DrawNewLine(v);
        }
    }

    //画线 
    public void DrawNewLine(Vector3[] vector) {
        List<Vector3> vectorCaculate = new List<Vector3>(vector);
        // With more than one point the first is dropped; for example three points append two
        // vertices, while a single point is always kept.
        if (vectorCaculate.Count > 1) {
            vectorCaculate.RemoveAt(0);
        }
        // The vertex count grows before the loop so that SetPosition at lengthOfLineRenderer and
        // the following indices stays in range.
        this.lineRenderer.positionCount = this.lineRenderer.positionCount + vectorCaculate.Count;
        foreach (Vector3 vector3 in vectorCaculate) {
            GameObject CreateRecorddingPonit = CreateObj(this.recordingItem, this.recordingQueue, this.recordingList);
            // Markers and vertices are flattened to height 4, keeping only x and z from the input.
            CreateRecorddingPonit.transform.position = new Vector3(vector3.x, 4f, vector3.z);
            CreateRecorddingPonit.name = ((IVector3)vector3).ToString();
            lineRenderer.SetPosition(this.lengthOfLineRenderer, new Vector3(vector3.x, 4f, vector3.z));
            lengthOfLineRenderer++;
        }
    }

    //删除效果图
    public void DeleteEffectPicItem(EffectPicture effectPicture) {
        // An Id may live in both dictionaries; each one is checked separately, so both markers are
        // recycled.
        if (this.effectItemDict.ContainsKey(effectPicture.Id)) {
            GameObject effectItemGameObj = this.effectItemDict[effectPicture.Id];
            DequeuePool(effectItemGameObj, effectPool, effectQueue);
            this.effectItemDict.Remove(effectPicture.Id);
        }

        if (this.panoItemDict.ContainsKey(effectPicture.Id)) {
            GameObject effectItemGameObj = this.panoItemDict[effectPicture.Id];
            DequeuePool(effectItemGameObj, panoramaPool, panoQueue);
            this.panoItemDict.Remove(effectPicture.Id);
        }
    }

    //删除浏览路线
    public void DeleteRecordItem() {
        // Walks the children from last to first because DequeuePool reparents each one, which
        // removes it from recordingList and shifts the later indices.
        for (int i = this.recordingList.childCount - 1; i > -1; i--) {
            DequeuePool(this.recordingList.GetChild(i).gameObject, this.recordingPool, this.recordingQueue);
        }
        // Resetting both counters makes the next DrawNewLine start at index 0.
        this.lineRenderer.positionCount = 0;
        this.lengthOfLineRenderer = 0;
    }

    //删除所有的效果图和全景图
    public void DeleteAllPicItem() {
        foreach (GameObject effectItem in this.effectItemDict.Values) {
            DequeuePool(effectItem, effectPool, effectQueue);
        }
        foreach (GameObject effecPanoItem in this.panoItemDict.Values) {
            DequeuePool(effecPanoItem, panoramaPool, panoQueue);
        }
        // Cleared only after both loops, since removing entries while enumerating Values would
        // throw.
        this.effectItemDict.Clear();
        this.panoItemDict.Clear();
    }

    //设置效果图的位置
    public void SetItemPosition(GameObject item, EffectPicture effectPicture) {
        item.gameObject.SetActive(true);

        SpriteRenderer sprite = item.GetComponent<SpriteRenderer>();
        // Alpha 0.3 is the dimmed state that NormalItem also uses; HightLightItem raises it to 1.
        sprite.color = new Color(1f, 1f, 1f, 0.3f);

        if (effectPicture.Position != null) {
            item.transform.position = new Vector3(effectPicture.Position.X, 4f, effectPicture.Position.Z);
        }

        if (effectPicture.Angle != null) {
            // Tilts the marker 90 degrees on X and turns it by the picture's Y angle only.
            Vector3 lotateV3 = new Vector3(90, effectPicture.Angle.Y, 0);
            item.transform.rotation = Quaternion.Euler(lotateV3);
        }
    }

    //高亮显示此点
    public void HightLightItem(EffectPicture effectPicture) {
        if (this.effectItemDict.ContainsKey(effectPicture.Id)) {
            GameObject effecPicGameObj = this.effectItemDict[effectPicture.Id];
            SpriteRenderer sprite = effecPicGameObj.GetComponent<SpriteRenderer>();
            sprite.color = new Color(1f, 1f, 1f, 1f);
        }

        if (this.panoItemDict.ContainsKey(effectPicture.Id)) {
            GameObject effecPanoPicGameObj = this.panoItemDict[effectPicture.Id];
            SpriteRenderer sprite = effecPanoPicGameObj.GetComponent<SpriteRenderer>();
            sprite.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    //正常显示此点
    public void NormalItem(EffectPicture effectPicture) {
        if (this.effectItemDict.ContainsKey(effectPicture.Id)) {
            GameObject effecPicGameObj = this.effectItemDict[effectPicture.Id];
            SpriteRenderer sprite = effecPicGameObj.GetComponent<SpriteRenderer>();
            sprite.color = new Color(1f, 1f, 1f, 0.3f);
        }

        if (this.panoItemDict.ContainsKey(effectPicture.Id)) {
            GameObject effecPanoPicGameObj = this.panoItemDict[effectPicture.Id];
            SpriteRenderer sprite = effecPanoPicGameObj.GetComponent<SpriteRenderer>();
            sprite.color = new Color(1f, 1f, 1f, 0.3f);
        }
    }

    //回收物体
    private void DequeuePool(GameObject obj, Transform tra, Queue<GameObject> queue) {
        // The object stays alive, inactive, under the pool parent so that CreateObj can reuse it.
        queue.Enqueue(obj);
        obj.transform.parent = tra;
        obj.SetActive(false);
    }

    //创建物体
    private GameObject CreateObj(GameObject createObj, Queue<GameObject> queue, Transform parentTra) {
        GameObject obj;
        // A queued object is reused and moved under parentTra; otherwise a fresh copy of the
        // template is made there. Either way it is activated before it is returned.
        if (queue.Count > 0) {
            obj = queue.Dequeue();
            obj.transform.parent = parentTra;
        } else {
            obj = GameObject.Instantiate(createObj, parentTra);
        }

        obj.gameObject.SetActive(true);
        return obj;
    }
}
