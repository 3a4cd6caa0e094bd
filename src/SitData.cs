/*
 * Holds one seat's player state: identity, chips, progress, round flags, win statistics and a
 * three-card hand. SetCardData turns the server's JSON cards into integer suit and rank codes kept
 * in a private list, and getCardList hands them back as a 3×2 array. If getCardList is called
 * before SetCardData, every array entry stays zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

// current user data shared here
public class SitData {
		
	public string		 net_id;
	public string 		 user_id; 		// fb user Id
	public int		     ClientSitId; 		// clientwise player sitting (Sit1 = user);
	public int		     ActualtSitId; 		// serverwise db stored position
	public string		 fname;
	public int 			 chip_count;
	public int 			 xp;
	public int 			 level;
	public int 			 last_chaal_amount;
	public int 			 usr_round_count;
	public Sprite 		 profilePic; 
	public string 		 picIdentifier; // actually URL
	
	public float 		 mainTimerTimeLeft;

	public bool			 isEmpty;
	public bool			 isIdle;
	public bool			 isFolded;
	public bool			 isCardSeen;
	public bool			 isCardGiven;

	public SitManager._CARD_STATUS 	cardStatus;
	private	List<_CardUnit>		 	HandCardList;
	
	public _PlayerStausData		OverallStatusData;
	public _PlayerStausData		TableStatusData;
 

	//------------------Init
	public SitData() {
		isEmpty 					= true;
		
		isCardSeen 					= false;
		isIdle						= false;
		isFolded					= false;
		
		mainTimerTimeLeft 			= 0;
		last_chaal_amount			= 0;
		usr_round_count				= 0;
		
		HandCardList 				= new List<_CardUnit>();
		
		this.OverallStatusData 		= new _PlayerStausData();
		this.TableStatusData		= new _PlayerStausData();
	}

	//--------------------Hand cards Valu
	public void SetCardData( JsonData data ) {
		HandCardList.Clear();
		
		int iStart = 0;
		// When "card_0" is null the cards are read from keys card_1 to card_3 instead of card_0 to
		// card_2.
		if( data["card_0"] == null ) {
			// start 1 location
			iStart = 1;
		}
		// Reads exactly three cards, e.g. iStart 1 gives i = 1, 2, 3.
		for( int i = iStart; i <= 2+iStart; i++ ) {
			string cardSymbol = data["card_"+i]["card_sym"].ToString();
			string cardValue  = data["card_"+i]["card_val"].ToString();
				
			_CardUnit cObj = new _CardUnit(); 
			// Suit letters are compared in upper case and map to 0 to 3 in the order S, H, D, C.
			switch( cardSymbol.ToUpper() ) {
				case "S": cObj.symbol = 0; break;
				case "H": cObj.symbol = 1; break;
				case "D": cObj.symbol = 2; break;
				case "C": cObj.symbol = 3; break;
			}
			string[] cardValueList = new string[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
			int j = 0;
			foreach( string vItem in cardValueList ) {
				if( vItem.Equals( cardValue ) ) {
					break;
				}
				j++;
			}
			// The rank is the value's index in the list, e.g. "2" gives 0, "10" gives 8 and "A"
			// gives 12.
			cObj.number = j;
			
			HandCardList.Add( cObj );
		}
	}
	
	public int[,]	getCardList() {
		// Each row is one card: column 0 holds the rank index and column 1 the suit code.
		int[,] valList = new int[ 3, 2];
		
		int i = 0;
		foreach(_CardUnit item in HandCardList) {
			valList[ i, 0 ] = item.number;
			valList[ i, 1 ] = item.symbol;
			i++;
		}
		return valList;
	}
	
	
	#region Nested Data Class
	public struct _CardUnit {
		public int symbol;
		public int number;
	}
	
	public struct _PlayerStausData {
		public int total_played;
		public int total_win;
		public int total_chips_won;
	}
	
	#endregion 
}
