/*
 * Holds static values shared across the program: two identifier strings and a float timer of 120.
 */
using UnityEngine;

public class GlobalVariable {
	public static string interadmob="ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    public static string rewardedvideo = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
    public static float timerad=120;
}
