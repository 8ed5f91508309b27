/*
 * Stores vectors and bool, int, float and string arrays in PlayerPrefs as single delimited strings
 * and reads them back by splitting. Bools and numbers are joined with '|' using their default text
 * and parsed back with Convert. Strings use a caller-given separator, newline by default. The
 * vector helpers are thin wrappers over the float array methods. Setters return false on an empty
 * array or when PlayerPrefs.SetString throws. Getters return an empty array, or an array filled
 * with a default, when the key is absent.
 */
using System;
using System.Text;
using UnityEngine;

//プレイヤー設定関連のスクリプト
public static class PlayerPrefsX{

	//３次元ベクトルを保存
	public static bool SetVector3(string key, Vector3 vector){
		// Saved as "x|y|z" through SetFloatArray.
		return SetFloatArray (key, new[] {vector.x, vector.y, vector.z});
	}
	//３次元ベクトルを取得
	public static Vector3 GetVector3 (string key){
		float[] temp = GetFloatArray (key);
		// A missing key gives an empty array, so an absent or short entry yields Vector3.zero.
		// Extra elements are ignored.
		if (temp.Length < 3) {
			return Vector3.zero;
		}
		return new Vector3 (temp [0], temp [1], temp [2]);
	}
		
	//２次元ベクトルを保存
	public static bool SetVector2(string key, Vector3 vector){
		// Only x and y are saved; the argument's z is dropped.
		return SetFloatArray (key, new[] {vector.x, vector.y});
	}
	//２次元ベクトルを取得
	public static Vector3 GetVector2 (string key, Vector3 defaultVec){
		float[] temp = GetFloatArray (key);
		if (temp.Length < 2) {
			return defaultVec;
		}
		// z is not restored; it is always set to 1 on read.
		return new Vector3 (temp [0], temp [1], 1);
	}

	//bool配列を保存
	public static bool SetBoolArray (string key, params bool[] boolArray){
		// An empty array stores nothing and returns false, leaving any earlier value under the key
		// in place.
		if(boolArray.Length == 0)return false;

		var array = new StringBuilder();	
		// All elements but the last are followed by '|', so {true, false} becomes "True|False".
		for (int i=0; i<boolArray.Length-1; i++)	array.Append(boolArray[i]).Append("|");	
		array.Append(boolArray[boolArray.Length-1]);
		try
		{
			PlayerPrefs.SetString (key,array.ToString());
		}	
		catch (Exception)
		{
			return false;
		}
		return true;
	}
	//bool配列を取得
	public static bool[] GetBoolArray(string key){
		if (PlayerPrefs.HasKey(key)) {
			// The string is split on the '|' character, and each piece must parse with
			// Convert.ToBoolean.
			string[] sTemp = PlayerPrefs.GetString(key).Split("|"[0]);
			bool[] iTemp = new bool[sTemp.Length];
			for(int i=0;i<sTemp.Length;i++) iTemp[i] = Convert.ToBoolean(sTemp[i]);
			return iTemp;
		}
		var defaultArray = new bool[]{};
		return defaultArray;
	}
	//指定したサイズでbool配列を取得し、未登録を指定したデフォルト値のbool配列で返す
	public static bool[] GetBoolArray(string key,bool defaultValue,int defaultSize){
		// A stored value wins, even if its length differs from defaultSize.
		if (PlayerPrefs.HasKey(key)) return GetBoolArray(key);
		var array = new bool[defaultSize];
		for (int i=0; i<defaultSize; i++) array[i]=defaultValue;
		return array;
	}

	//int配列を保存
	public static bool SetIntArray (string key, params int[] intArray){
		if(intArray.Length == 0)return false;

		var array = new StringBuilder();	
		// For example, {1, 2, 3} is stored as "1|2|3".
		for (int i=0; i<intArray.Length-1; i++)	array.Append(intArray[i]).Append("|");	
		array.Append(intArray[intArray.Length-1]);
		try
		{
			PlayerPrefs.SetString (key,array.ToString());
		}	
		catch (Exception)
		{
			return false;
		}
		return true;
	}
	//int配列を取得
	public static int[] GetIntArray(string key){
		if (PlayerPrefs.HasKey(key)) {
			string[] sTemp = PlayerPrefs.GetString(key).Split("|"[0]);
			int[] iTemp = new int[sTemp.Length];
			// Each piece is parsed with Convert.ToInt32, which throws on a piece that is not an
			// integer.
			for(int i=0;i<sTemp.Length;i++) iTemp[i] = Convert.ToInt32(sTemp[i]);
			return iTemp;
		}
		var defaultArray = new int[]{};
		return defaultArray;
	}
	//指定したサイズでint配列を取得し、未登録を指定したデフォルト値のint配列で返す
	public static int[] GetIntArray(string key,int defaultValue,int defaultSize){
		if (PlayerPrefs.HasKey(key)) return GetIntArray(key);
		var array = new int[defaultSize];
		for (int i=0; i<defaultSize; i++) array[i]=defaultValue;
		return array;
	}

	//float配列を保存
	public static bool SetFloatArray (string key, params float[] floatArray){
		if(floatArray.Length == 0)return false;

		var array = new StringBuilder();	
		// Floats are written with their default culture-dependent text and read back by
		// Convert.ToSingle using the current culture.
		for (int i=0; i<floatArray.Length-1; i++)	array.Append(floatArray[i]).Append("|");	
		array.Append(floatArray[floatArray.Length-1]);
		try
		{
			PlayerPrefs.SetString (key,array.ToString());
		}	
		catch (Exception)
		{
			return false;
		}
		return true;
	}
	//float配列を取得
	public static float[] GetFloatArray(string key){
		if (PlayerPrefs.HasKey(key)) {
			string[] sTemp = PlayerPrefs.GetString(key).Split("|"[0]);
			float[] iTemp = new float[sTemp.Length];
			for(int i=0;i<sTemp.Length;i++) iTemp[i] = Convert.ToSingle(sTemp[i]);
			return iTemp;
		}
		var defaultArray = new float[]{};
		return defaultArray;
	}
	//指定したサイズでfloat配列を取得し、未登録を指定したデフォルト値のfloat配列で返す
	public static float[] GetFloatArray(string key,float defaultValue,int defaultSize){
		if (PlayerPrefs.HasKey(key)) return GetFloatArray(key);
		var array = new float[defaultSize];
		for (int i=0; i<defaultSize; i++) array[i]=defaultValue;
		return array;
	}

	//string配列を保存
	public static bool SetStringArray (string key, char separator, params string[] stringArray){
		if(stringArray.Length == 0)return false;
		try
		{
			// The separator must not occur inside any element, or reading splits that element into
			// extra pieces. For example, {"a", "b"} with ',' is stored as "a,b".
			PlayerPrefs.SetString (key,String.Join(separator.ToString(),stringArray));
		}
		catch (Exception)
		{
			return false;
		}
		return true;
	}
	//string配列を保存
	public static bool SetStringArray (string key, params string[] stringArray){
		// Uses newline as the separator.
		if(!SetStringArray(key, '\n', stringArray))return false;
		return true;
	}

	//string配列を取得
	public static string[] GetStringArray(string key, char separator){
		if (PlayerPrefs.HasKey(key)) {
			// A stored empty string splits into one empty element, not an empty array.
			return PlayerPrefs.GetString(key).Split(separator);
		}
		var defaultArray = new string[]{};
		return defaultArray;
	}
	public static string[] GetStringArray(string key){
		if (PlayerPrefs.HasKey(key)) {
			return PlayerPrefs.GetString(key).Split('\n');
		}
		var defaultArray = new string[]{};
		return defaultArray;
	}
	//指定したサイズでstring配列を取得し、未登録を指定したデフォルト値のstring配列で返す
	public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize){
		// The separator is a parameter here, so this overload splits directly instead of calling
		// the two-argument getter.
		if (PlayerPrefs.HasKey(key)) return PlayerPrefs.GetString(key).Split(separator);
		var array = new string[defaultSize];
		for (int i=0; i<defaultSize; i++) array[i]=defaultValue;
		return array;
	}
	public static string[] GetStringArray(string key, string defaultValue, int defaultSize){
		// Uses the newline separator, matching SetStringArray(key, array).
		return GetStringArray(key, '\n', defaultValue, defaultSize);
	}
}
