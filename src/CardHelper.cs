/*
 * Builds card GameObjects from templates and dresses them with rank, suit and face sprites. The
 * int overload returns a bare joker for id 21, uses a UI template plus LoadCardAttribute for UI
 * cards, and loads a ready-made world prefab from Resources by suit number and rank name. The
 * string overload turns a rank name into an index by a linear scan of CardNames, then always
 * applies LoadCardAttribute.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardHelper : MonoBehaviour 
{
	public enum _CARD_TYPE
	{
		SPADE,
		HEART,
		DIAMOND,
		CLUB,
		SPECIAL
	};
	
	public Vector3[] playerCardsPos;
	public Vector3[] playerCardsRot;
	public Vector3[] playerCardsScl;
	public Sprite[] CardSymbols;
	public Sprite[] RedNumbers;
	public Sprite[] BlackNumbers;
    public Sprite[] SpadeCenterImages;
    public Sprite[] HeartsCenterImages;
    public Sprite[] DiamondsCenterImages;
    public Sprite[] ClubsCenterImages;
    public GameObject[] CardTemplatesWorld;
    public GameObject[] CardTemplatesUI;

    public GameObject CardTemplateWorldJoker;
    public GameObject CardTemplateUIJoker;

    /// <summary>
    /// Rank names by index: 0 is "2" through 8 is "10", then 9 to 12 are J, Q, K, A. This order
    /// also indexes the number sprites and the card templates.
    /// </summary>
    string[] CardNames = new string[]{"2","3","4","5","6","7","8","9","10","J","Q","K","A"};

	public GameObject CreateCard(string num,_CARD_TYPE type, bool isUICard = false)
	{
		GameObject card;

		int cardIndex = 0;
		// The index is the position of the first matching name, so "J" gives 9.
		foreach (string k in CardNames)
        {
			if (k.Equals(num))
            {
				break;
            }
			cardIndex++;
		}

        if (isUICard)
			card = Instantiate(CardTemplatesUI[cardIndex]) as GameObject;
		else
			card = Instantiate(CardTemplatesWorld[cardIndex]) as GameObject;

		card = LoadCardAttribute(cardIndex, card,type,isUICard);
        // Only world cards are parented to this helper; UI cards are left unparented for the
        // caller to place.
        if(!isUICard)
		    card.transform.parent = this.transform;
		
		return card;
	}


    public GameObject CreateCard(int numId, _CARD_TYPE type, bool isUICard = false)
    {
        GameObject card;
        // Id 21 returns the joker template as is: no sprites are applied, and SetActive is not
        // called on it.
        if (numId == 21)
        {
            //UI CARD
            if (isUICard)
                card = Instantiate(CardTemplateUIJoker) as GameObject;
            else
                card = Instantiate(CardTemplateWorldJoker) as GameObject;

            return card;
        }

        if (isUICard)
        {
            card = Instantiate(CardTemplatesUI[numId] ) as GameObject;
            card = LoadCardAttribute(numId, card, type, isUICard);
        }
        else
        {
            int typeInt = (int)type;
            // World cards come from a prefab per suit and rank, for example HEART with index 10
            // loads Card_1_Q, so LoadCardAttribute is not needed.
            string resourcePath = "Card_Edited/Templates_world/Card_" + typeInt + "_" + CardNames[numId];
            card = Instantiate(Resources.Load(resourcePath) ) as GameObject;
        }

        card.SetActive(true);
        return card;
    }

	/// <summary>
	/// The template's first child holds the sprites: its children 0 and 1 are rank numbers, its
	/// last two are corner suit symbols, and those in between are pips. The card's second child
	/// holds the face art for J to A.
	/// </summary>
	GameObject LoadCardAttribute(int index,GameObject card ,_CARD_TYPE type, bool isUICard)
	{
		// SPADE and CLUB use black numbers; every other type, SPECIAL included, uses red.
		if (type == _CARD_TYPE.SPADE || type == _CARD_TYPE.CLUB)
        {    
            if (isUICard)
            {
                card.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = BlackNumbers[index];
                card.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = BlackNumbers[index];
            }
            else
            {
                card.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = BlackNumbers[index];
                card.transform.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite = BlackNumbers[index];
            }
        }

		else 
        {
            if (isUICard)
            {
                card.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = RedNumbers[index];
                card.transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = RedNumbers[index];
            }
            else
            {
                card.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite = RedNumbers[index];
			    card.transform.GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().sprite = RedNumbers[index];
            }
		}

		int count = card.transform.GetChild(0).childCount;

        if (isUICard)
        {
            card.transform.GetChild(0).GetChild(count - 2).GetComponent<Image>().sprite = CardSymbols[(int)type];
            card.transform.GetChild(0).GetChild(count - 1).GetComponent<Image>().sprite = CardSymbols[(int)type];
        }
        else
        {
            card.transform.GetChild(0).GetChild(count - 2).GetComponent<SpriteRenderer>().sprite = CardSymbols[(int)type];
            card.transform.GetChild(0).GetChild(count - 1).GetComponent<SpriteRenderer>().sprite = CardSymbols[(int)type];
        }

        // With eight children, indices 2 to 5 are pips and get the suit symbol; with four or fewer
        // the loop does nothing.
        for (int j = 2; j < count - 2; j++)
        {
            if (isUICard)
                card.transform.GetChild(0).GetChild(j).GetComponent<Image>().sprite = CardSymbols[(int)type];
            else
                card.transform.GetChild(0).GetChild(j).GetComponent<SpriteRenderer>().sprite = CardSymbols[(int)type];
        }

        // Indexes 9 to 12, that is J, Q, K and A, take a face image at index - 9, so Q at 10 uses
        // entry 1.
        if (index > 8)
        {
            if (isUICard)
            {
                if (type == _CARD_TYPE.CLUB)
                {
                    card.transform.GetChild(1).GetComponent<Image>().sprite = ClubsCenterImages[index - 9];
                }
                else if (type == _CARD_TYPE.DIAMOND)
                {
                    card.transform.GetChild(1).GetComponent<Image>().sprite = DiamondsCenterImages[index - 9];
                }
                else if (type == _CARD_TYPE.HEART)
                {
                    card.transform.GetChild(1).GetComponent<Image>().sprite = HeartsCenterImages[index - 9];
                }
                else    //SPADE
                {
                    card.transform.GetChild(1).GetComponent<Image>().sprite = SpadeCenterImages[index - 9];
                }
            }
            else
            {
                if (type == _CARD_TYPE.CLUB)
                {
                    card.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = ClubsCenterImages[index - 9];
                }
                else if (type == _CARD_TYPE.DIAMOND)
                {
                    card.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = DiamondsCenterImages[index - 9];
                }
                else if (type == _CARD_TYPE.HEART)
                {
                    card.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = HeartsCenterImages[index - 9];
                }
                else    //SPADE
                {
                    card.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = SpadeCenterImages[index - 9];
                }
            }
        }

		return card;
	}
}
