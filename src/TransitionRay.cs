/*
 * A pooled falling ray sprite. Each initialization picks a random x between -2.5 and 2.5, a height
 * 9 to 13 units above the HUD anchor, a speed of 20–40 and a random sprite. The ray moves down
 * every frame and is handed to GameplayManager.RecycleRay once it has been on screen more than one
 * second.
 */
using UnityEngine;

public class TransitionRay : MonoBehaviour {
    private const float maxScreenTime = 1;
    private float onScreenTime;
    private float speed;

    [SerializeField]
    private Sprite[] raySprites;

    private GameplayManager gameManager;

    void Awake()
    {
        // An object named "GAMEPLAY" with a GameplayManager must exist when this wakes.
        gameManager = GameObject.Find("GAMEPLAY").GetComponent<GameplayManager>();
    }
    void Start()
    {
        // On first activation OnEnable runs before Start, so Initialize runs twice; later
        // reactivations from the pool go through OnEnable only.
        Initialize();
    }

    void OnEnable()
    {
        Initialize();
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector2(transform.position.x, transform.position.y - (Time.deltaTime * speed));
        onScreenTime += Time.deltaTime;
        
        // Example: at speed 30 the ray falls about 30 units before it is recycled.
        if (onScreenTime > maxScreenTime)
        {
            gameManager.RecycleRay(gameObject);
        }
    }

    void Initialize()
    {
        var hudAnchor = GameObject.Find("HUD ANCHOR").transform;
        
        var rndXPos = UnityEngine.Random.Range(-2.5f, 2.5f);
        // The integer overload excludes the maximum, giving offsets 5 to 9; plus 4 gives 9–13
        // units above the anchor.
        var yOffset = UnityEngine.Random.Range(5, 10);
        onScreenTime = 0;

        transform.position = new Vector2(rndXPos, hudAnchor.transform.position.y + 4 + yOffset);
        speed = UnityEngine.Random.Range(20f, 40f);

        GetComponent<SpriteRenderer>().sprite = raySprites[Random.Range(0, raySprites.Length)];
    }
}
