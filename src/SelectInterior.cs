/*
 * Slides and fades the interior-selection panel in and out each frame, following
 * ExtensionManager.SelectInterior, and dims the finish button until
 * ExtensionManager.IsInteriorSelected is true. Finish and Cancel pass the choice back to the
 * assigned ExtensionManager.
 */
using UnityEngine;

public class SelectInterior : MonoBehaviour
{
    [SerializeField]
    private UIPanel panel;
    [SerializeField]
    private Camera camera;

    private Vector3 defaultPos;

    private const float UnderLimit = 0.4f;
    private const float DiffTime = 0.35f;
    private float diffTimer;

    public static bool ObjectDown = false;
    public static Vector3 DiffPos = new Vector3(0, -200, 0);

    private const float GridTime = 3f;
    private const float GridHalfTime = GridTime / 2f;
    private float gridTimer;

    [SerializeField]
    private ExtensionManager extensionManager;
    private bool visitMode;

    [SerializeField] private UISprite finishSprite;
    [SerializeField] private BoxCollider finishSpriteCollider;

    private void Awake()
    {
        // Copied once on wake, so later changes to PostManager.VisitMode are not seen here.
        this.visitMode = PostManager.VisitMode;
    }

    // Use this for initialization
    void Start()
    {
        if (panel == null)
            return;
        defaultPos = panel.transform.localPosition;    
    }

    // Update is called once per frame
    void Update()
    {


        if (panel == null)
            return;

        bool open = ExtensionManager.SelectInterior;

        ObjectDown = false;

        //開閉タイマー
        diffTimer += open ? Time.deltaTime : -Time.deltaTime;
        // Clamping to 0..DiffTime lets a slide that is reversed halfway continue from its current
        // point.
        if (diffTimer < 0)
            diffTimer = 0;
        else if (diffTimer > DiffTime)
            diffTimer = DiffTime;

        //分母
        float denominator = diffTimer / DiffTime;
         
        //ボタンの判定
        finishSpriteCollider.enabled = ExtensionManager.IsInteriorSelected;

        // Half alpha shows the finish button as unavailable while its collider is off.
        finishSprite.alpha = finishSpriteCollider.enabled ? 1 : 0.5f;

        //位置、透明度
        panel.transform.localPosition = (ObjectDown ? Vector3.zero : defaultPos) + (DiffPos * (1 - denominator));
        // ObjectDown was reset to false above, so the position is built from defaultPos. With
        // diffTimer at 0.175 the ratio is 0.5, so the panel sits 100 units below rest at half
        // alpha.
        panel.alpha = denominator;
    }

    public void Finish()
    {
        if (extensionManager != null)
        {
            extensionManager.FinishInterior();
        }
    }

    public void Cancel()
    {
        if (extensionManager != null)
        {
            extensionManager.CancelInterior();
        }
    }

}
