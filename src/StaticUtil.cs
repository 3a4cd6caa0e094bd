/*
 * Formats an amount: an empty symbol gives an empty string, values below breakLimit print as plain
 * integers, and "Cr" shows crores truncated to decimalLimit digits; any other symbol gives an
 * empty string.
 */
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
				int crores = value/10000000;
				int remainder = value%10000000;
				// E.g. 123456789 with one digit: 12 crores, remainder 3456789 divided by 10^6
				// truncates to 3, giving "12.3 Cr".
				int fraction = (int)(remainder / Mathf.Pow(10, 7 - decimalLimit));
				result = string.Empty+crores+"."+fraction.ToString("D" + decimalLimit)+" Cr";
				break;
		}
		return result;
	}
}
