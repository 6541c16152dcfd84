using UnityEngine;

/// <summary>
/// A row of the board: seven slots that hold a block, an item or nothing, stepped down through
/// GameManager.yPositions. A block carries Row too: its number is kept in its row's ValueOfObstacle
/// and shown in its ValueText.
/// </summary>
public class Row : MonoBehaviour {
    // TypeOfObjectInRow[i].Object; for an item, TypeOfObject is its index in ItemPrefabs.
    public const int Empty = 0;
    public const int Block = 1;
    public const int Item = 2;

    public GameObject BlockPrefab;
    public int currentYPositionNumber = -1;
    public GameObject[] InstantiatedObjectsInRow = new GameObject[7];
    public int[] IsObstacleActive = new int[7];
    public bool isMovingDownNow;
    // BallPlus, Coin, VerticalBreak, HorizontalBreak, SpreadBall.
    public GameObject[] ItemPrefabs;
    public bool shouldRestoreData;
    public SpriteRenderer SpriteColor;
    public ObjectInRow[] TypeOfObjectInRow = new ObjectInRow[7];
    public int[] ValueOfObstacle = new int[7];
    public TextMesh ValueText;

    [System.Serializable]
    public struct ObjectInRow {
        public int Object;
        public int TypeOfObject;
    }

    /// <summary>
    /// Destroys the row once no slot is left at 1.
    /// </summary>
    public void CheckAndDestroy () {
        if (System.Array.IndexOf (IsObstacleActive, 1) < 0) {
            Destroy (gameObject);
        }
    }

    /// <summary>
    /// Puts the row exactly at its yPosition and shows its items, power-ups included, which
    /// Break.Start hides.
    /// </summary>
    public void CheckAndSetPosition () {
        transform.localPosition = new Vector3 (transform.localPosition.x, GameManager.instance.yPositions[currentYPositionNumber], transform.localPosition.z);

        for (int i = 0; i < 7; i++) {
            if (IsObstacleActive[i] == 1 && TypeOfObjectInRow[i].Object == Item && InstantiatedObjectsInRow[i] != null) {
                InstantiatedObjectsInRow[i].SetActive (true);
            }
        }
    }

    /// <summary>
    /// A new row: one BallPlus, blocks numbered with the score, now and then a Coin or a power-up.
    /// </summary>
    private void Fill (int score) {
        int ballPlus = Random.Range (0, 7);

        for (int i = 0; i < 7; i++) {
            if (i == ballPlus) {
                Put (i, Item, 0, 0);
            } else if (Random.Range (0, 2) == 0) {
                Put (i, Block, 0, score);
            } else if (Random.Range (0, 8) == 0) {
                Put (i, Item, Random.Range (1, ItemPrefabs.Length), 0);
            }
        }
    }

    private void OnCollisionEnter2D (Collision2D col) {
        TakeOne ();
    }

    // Only the beams of VerticalBreak and HorizontalBreak are trigger bodies, so only they reach a
    // block here.
    private void OnTriggerEnter2D (Collider2D col) {
        TakeOne ();
    }

    private void Put (int slot, int obj, int typeOfObject, int value) {
        TypeOfObjectInRow[slot].Object = obj;
        TypeOfObjectInRow[slot].TypeOfObject = typeOfObject;
        IsObstacleActive[slot] = 1;
        ValueOfObstacle[slot] = value;
    }

    private void Spawn (int slot) {
        bool isBlock = TypeOfObjectInRow[slot].Object == Block;
        GameObject prefab = isBlock ? BlockPrefab : ItemPrefabs[TypeOfObjectInRow[slot].TypeOfObject];
        GameObject obj = Instantiate (prefab, transform.position + new Vector3 (slot - 3, 0, 0), Quaternion.identity);
        obj.transform.parent = transform;
        InstantiatedObjectsInRow[slot] = obj;

        if (isBlock) {
            obj.GetComponent<Row> ().ValueText.text = "" + ValueOfObstacle[slot];
        } else {
            obj.GetComponent<Break> ().Parent = gameObject;
            obj.GetComponent<Break> ().myIndexInParent = slot;
        }
    }

    /// <summary>
    /// A new row fills its slots for the current score; a restored one builds what its arrays
    /// hold. A block has nothing to build.
    /// </summary>
    private void Start () {
        if (BlockPrefab == null) {
            return;
        }

        if (!shouldRestoreData) {
            Fill (GameManager.instance.currentScore);
        }

        for (int i = 0; i < 7; i++) {
            if (IsObstacleActive[i] == 1) {
                Spawn (i);
            }
        }
    }

    /// <summary>
    /// Takes one from this block's number; at 0 the block breaks and its slot is marked -1.
    /// </summary>
    private void TakeOne () {
        Row row = transform.parent.GetComponent<Row> ();
        int slot = System.Array.IndexOf (row.InstantiatedObjectsInRow, gameObject);

        row.ValueOfObstacle[slot]--;
        ValueText.text = "" + row.ValueOfObstacle[slot];

        if (row.ValueOfObstacle[slot] <= 0) {
            SpriteColor.gameObject.SetActive (false);
            row.IsObstacleActive[slot] = -1;
            GameManager.instance.PlayThisAudio (GameManager.instance.ExplodeSound, GameManager.instance.BallHitAudioEffectSource);
            row.CheckAndDestroy ();
        }
    }
}
