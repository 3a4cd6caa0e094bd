/// <summary>
/// Application preferences which are saved on file system
/// </summary>

using UnityEngine;

public class RMSHelper {

    public enum SAVE_DATA_ID
    {
        FIRST_LAUNCH, FB_LOGGED_IN, FB_ACCESS_TOKEN, USER_NAME, USER_AVATAR
    }


    /// <summary>
    /// IMPORTANT LOGIC, A SHOULD BE A UNIQUE KEY SINCE THIS PREFIX WILL USE IN CASE OF RMS DATA SAVE 
    /// AND THAT RMS DATA GET STORED INTO A FILE , ,IF A PREFIX SAME THEN SOMETIMES WE GET WRONG DATA
    /// WHILE FETCHING A VALUE
    /// </summary>
    private static string keyPrefix = "save_data_id_";


    /// <summary>
    ///   GETTER FUNCTIONS FOR THE DATA 
    /// </summary>
    /// <param name="id"></param>
    /// <param name="value_data"></param>
    #region == 
    public static bool GetData(SAVE_DATA_ID id, bool defaultValue)
    {
        int value = defaultValue ? 1 : 0;
        value = PlayerPrefs.GetInt(keyPrefix + id.ToString(), value);
        return (value == 0) ? false : true;
    }

    public static int GetData(SAVE_DATA_ID id, int defaultValue)
    {
        return PlayerPrefs.GetInt(keyPrefix + id.ToString(), defaultValue);
    }


    public static float GetData(SAVE_DATA_ID id, float defaultValue)
    {
        return PlayerPrefs.GetFloat(keyPrefix + id.ToString(), defaultValue);
    }

    public static string GetData(SAVE_DATA_ID id, string defaultValue)
    {
        return PlayerPrefs.GetString(keyPrefix + id.ToString(), defaultValue);
    }

    #endregion


    /// <summary>
    /// SETTER FUNCTIONS FOT SAVING THE DATA
    /// </summary>
    /// <param name="id"></param>
    /// <param name="value"></param>
    #region == 
   public static void SaveData(SAVE_DATA_ID id, bool value) {
        int data_value = value ? 1 : 0;
        PlayerPrefs.SetInt(keyPrefix + id.ToString(), data_value);
        PlayerPrefs.Save();
    }

    public static void SaveData(SAVE_DATA_ID id, int value) {
        PlayerPrefs.SetInt(keyPrefix + id.ToString(), value);
        PlayerPrefs.Save();
    }

   public static void SaveData(SAVE_DATA_ID id, float value) {
        PlayerPrefs.SetFloat(keyPrefix + id.ToString(), value);
        PlayerPrefs.Save();
    }

   public static void SaveData(SAVE_DATA_ID id, string value) {
        PlayerPrefs.SetString(keyPrefix + id.ToString(), value);
        PlayerPrefs.Save();
    }
    #endregion
 
}
