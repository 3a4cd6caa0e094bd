/*
 * First-time-user step enum paired with its message table; FTUE_TOTAL equals 1, matching the one
 * message.
 */
using UnityEngine;

public class FTUEData
{
	public enum FTUE_STEPS
	{
		FTUE_FIRST = 0,
		FTUE_TOTAL
	};

	public static string[] FTUE_Msgs=
	{
		"Experience Teen Patti like never before at the Classic Hall! <Grrrrrrrrrrrr!!!>"
	};
};
