using UnityEngine;

public class StaticUtil {

	public static string GetformatAmount(int value,string symbol,int breakLimit,int decimalLimit = 1){
		string result = string.Empty;
		if(string.IsNullOrEmpty(symbol)) return result;
		if(value < breakLimit){
			result = string.Empty+value;
			return result;
		}
		switch (symbol) {
			case("Cr"):
				int temp1 = value/10000000;
				int temp2 = value%10000000;
				int temp2Copy = (int)(temp2 / Mathf.Pow(10, 7 - decimalLimit));
				while(temp2Copy >= Mathf.Pow(10,decimalLimit)){
					temp2Copy = temp2Copy/10;
				}
				result = string.Empty+temp1+"."+temp2Copy.ToString("D" + decimalLimit)+" Cr";
				break;
		}
		return result;
	}
}
