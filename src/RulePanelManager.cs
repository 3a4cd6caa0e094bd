/*
 * Fills six stages of example card rows once at startup and then hides its own object. For each
 * stage, Start builds a 4-by-3 grid of card labels and a matching grid of suits, some fixed and
 * some drawn at random. It passes each pair to LoadStage, together with that stage's entries from
 * SmallLineList and BigLineList. LoadStage asks cardHelperObject to create each card, parents it
 * under the stage's row object and spaces three cards per row. The third row of each stage appears
 * only by chance, and the two line objects are toggled to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class RulePanelManager : MonoBehaviour {

    public CardHelper cardHelperObject;
    /// <summary>
    /// Each StageN_cardsets array needs at least four entries, one parent object per row, because
    /// LoadStage indexes rows 0 to 3.
    /// </summary>
    public GameObject[] Stage1_cardsets;
    public GameObject[] Stage2_cardsets;
    public GameObject[] Stage3_cardsets;
    public GameObject[] Stage4_cardsets;
    public GameObject[] Stage5_cardsets;
    public GameObject[] Stage6_cardsets;

    /// <summary>
    /// SmallLineList and BigLineList each need at least six entries: Start passes index 0 to stage
    /// 1 through index 5 to stage 6.
    /// </summary>
    public GameObject[] SmallLineList;
    public GameObject[] BigLineList;
    /// <summary>
    /// Local scale given to every created card; Start sets it before any LoadStage call, since
    /// LoadStage reads it.
    /// </summary>
    private Vector3 scale;
    private void Start()
    {
        scale = new Vector3(0.5f, 0.5f, 1);
        string[,] num_list = new string[,] {
            {"A", "A", "A"},
            {"K", "K", "K"},
            {"Q", "Q", "Q"},
            {"2", "2", "2"},
        };
        CardHelper._CARD_TYPE[,] type_list = new CardHelper._CARD_TYPE[,] {
            {CardHelper._CARD_TYPE.CLUB, CardHelper._CARD_TYPE.CLUB, CardHelper._CARD_TYPE.CLUB},
            {CardHelper._CARD_TYPE.CLUB, CardHelper._CARD_TYPE.CLUB, CardHelper._CARD_TYPE.CLUB},
            {CardHelper._CARD_TYPE.CLUB, CardHelper._CARD_TYPE.CLUB, CardHelper._CARD_TYPE.CLUB},
            {CardHelper._CARD_TYPE.CLUB, CardHelper._CARD_TYPE.CLUB, CardHelper._CARD_TYPE.CLUB},
        };
        LoadStage(Stage1_cardsets, num_list, type_list, SmallLineList[0], BigLineList[0]);

        num_list = new string[,] {
            {"A", "K", "Q"},
            {"A", "2", "3"},
            {"K", "Q", "J"},
            {"4", "3", "2"},
            };

        // One draw from 0 to 2 (the upper bound is exclusive) shared by all twelve cards, so every
        // card of stage 2 has the same suit value.
        int type = Random.Range(0, 3);
        type_list = new CardHelper._CARD_TYPE[,] {
            {(CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type},
            {(CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type},
            {(CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type},
            {(CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type},
        };
        LoadStage(Stage2_cardsets, num_list, type_list, SmallLineList[1], BigLineList[1]);

        num_list = new string[,] {
            {"A", "K", "Q"},
            {"A", "2", "3"},
            {"K", "Q", "J"},
            {"4", "3", "2"},
        };
        // Unlike stage 2, each of the twelve cards gets its own draw, so suits can differ within a
        // row.
        type_list = new CardHelper._CARD_TYPE[,] {
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
        };
        LoadStage(Stage3_cardsets, num_list, type_list, SmallLineList[2], BigLineList[2]);

        num_list = new string[,] {
            {"A", "K", "J"},
            {"K", "Q", "3"},
            {"Q", "3", "J"},
            {"5", "3", "2"},
        };
        // A fresh draw, so stage 4's single suit is independent of stage 2's.
        type = Random.Range(0, 3);
        type_list = new CardHelper._CARD_TYPE[,] {
            {(CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type},
            {(CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type},
            {(CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type},
            {(CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type, (CardHelper._CARD_TYPE)type},
        };
        LoadStage(Stage4_cardsets, num_list, type_list, SmallLineList[3], BigLineList[3]);

        num_list = new string[,] {
            {"A", "A", "2"},
            {"K", "K", "J"},
            {"Q", "Q", "K"},
            {"2", "2", "A"},
        };
        type_list = new CardHelper._CARD_TYPE[,] {
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
        };
        LoadStage(Stage5_cardsets, num_list, type_list, SmallLineList[4], BigLineList[4]);

        // labels[Random.Range(0, 12)] picks indices 0 to 11, so "A" at index 12 is never drawn;
        // the first column and the whole last row stay fixed.
        string[] labels = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
        num_list = new string[,] {
            {"A", labels[Random.Range(0, 12)], labels[Random.Range(0, 12)]},
            {"K", labels[Random.Range(0, 12)], labels[Random.Range(0, 12)]},
            {"Q", labels[Random.Range(0, 12)], labels[Random.Range(0, 12)]},
            {"2", "3", "5"},
        };
        type_list = new CardHelper._CARD_TYPE[,] {
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
            {(CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3), (CardHelper._CARD_TYPE)Random.Range(0, 3)},
        };
        LoadStage(Stage6_cardsets, num_list, type_list, SmallLineList[5], BigLineList[5]);

        // Hides the panel once all stages are built; Start runs only once per component, so
        // activating the object later shows the same cards without rebuilding them.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Lays out one stage: row i of nums and types becomes three cards under parents[i], and the
    /// result of row 2 decides which of smallLine and bigLine is visible.
    /// </summary>
    private void LoadStage(GameObject[] parents, string[,] nums, CardHelper._CARD_TYPE[,] types, GameObject smallLine, GameObject bigLine)
    {
        GameObject obj;
        for(int i = 0; i < 4; i++)
        {
            float x = -33f;
            // Rows 0, 1 and 3 are always drawn. For row 2 the || falls through to a draw from 0 to
            // 8 that passes for 0 to 4, about 5 times in 9, so Random is consumed only on that
            // row.
            if (i != 2 || Random.Range(0, 9) < 5)
            {
                for(int j = 0; j < 3; j++)
                {
                    obj = cardHelperObject.CreateCard(nums[i, j], types[i, j], true);
                    // Passing false keeps the card's local values instead of its world placement,
                    // so the x set below is relative to the row parent.
                    obj.transform.SetParent(parents[i].transform, false);
                    obj.transform.localScale = scale;
                    obj.SetActive(true);
                    // Only x is replaced; y and z keep what CreateCard gave. With j = 0, 1, 2 the
                    // cards land at x = -33, 0 and 33.
                    Vector3 v = obj.transform.localPosition;
                    v.x = x;
                    obj.transform.localPosition = v;
                    x += 33f;
                }
                // When row 2 is shown, the small line is on and the big one off; the else branch
                // does the reverse, so the visible line depends only on the row 2 draw.
                if (i == 2)
                {
                    smallLine.SetActive(true);
                    bigLine.SetActive(false);
                }
            }
            else
            {
                smallLine.SetActive(false);
                bigLine.SetActive(true);
            }    
        }
    }
   

    public void OnClose()
    {
    }
}
