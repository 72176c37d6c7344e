/*
 * Keeps the runic dust balance together with an MD5 hex digest of it. Every read through GetRunic
 * recomputes the digest and compares it with the stored one; on a mismatch it logs a hash failure
 * and resets the balance to zero. Awarding and spending read through GetRunic first, then store
 * the new value with a fresh digest and raise RunicUpdated. SetupRunic accepts a saved value only
 * when its matching digest comes with it.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public static class RunicDust {
	private static int _runic;
	private static string _runicHash;
	
	public static event Action RunicUpdated;
	
	public static string RunicDustUI {
		get {return _runic.ToString();}
		set { }
	}
	public static int RunicDustUIinteger {
		get {return _runic;}
		set { }
	}
	
	static RunicDust () {
		ResetRunic();
	}
	
	private static void ResetRunic() {
		_runic = 0;
		_runicHash = CalcRunicHash(_runic);
		UpdateRunicSubscribers();
	}
	
	public static void SetupRunic(int runic, string runic_hash) {
		// A saved pair whose digest does not match is dropped, so the balance becomes 0 and
		// subscribers are told of the reset.
		if (runic_hash == CalcRunicHash(runic)) {
			_runic = runic;
			_runicHash = runic_hash;
			UpdateRunicSubscribers();
		}
		else {
			AppEventsLogger.LogHashFailure("runic-setup");
			ResetRunic();
		}
	}

	public static int GetRunic() {
		if (_runicHash == CalcRunicHash(_runic)) {
			return _runic;
		}
		else {
			AppEventsLogger.LogHashFailure("runic-hack");
			ResetRunic();
			return 0;
		}
	}
	
	public static void AwardRunic(int amount) {
		int currentRunic = GetRunic();
		currentRunic += amount;
		GameData.totalRunicEarned += amount;
		_runic = currentRunic;
		_runicHash = CalcRunicHash(_runic);
		UpdateRunicSubscribers();
		GameData.totalBlocks += amount;
	}
	
	public static bool SpendRunic(int cost, Struts.ItemType purchaseType) { //cost should be int; some platforms need to have explicit casting to safeguard this!
		int currentRunic = GetRunic();
		// A cost above the balance changes nothing and returns false. A cost equal to the balance
		// is allowed and leaves 0.
		if (cost > currentRunic) {
			return false;
		}
		else {
			currentRunic = currentRunic - cost;
			_runic = currentRunic;
			_runicHash = CalcRunicHash(_runic);
			AppEventsLogger.LogRunicSpent(cost, purchaseType.ToString());
			UpdateRunicSubscribers();
			return true;
		}
	}
	
	private static void UpdateRunicSubscribers() {
		if (RunicUpdated != null) {
			RunicUpdated();
		}
	}
	
	public static void GetRunicAndHash(out int runic, out string hash) {
		runic = GetRunic();
		hash = _runicHash;
	}
	
	private static string CalcRunicHash(int runic) {
		MD5CryptoServiceProvider md = new MD5CryptoServiceProvider();
		
		// The value is offset by 109 before hashing, so a balance of 0 hashes the string "109".
		// Each of the 16 digest bytes becomes two lowercase hex digits, giving 32 characters.
		string runicStr = (runic + 109).ToString();
		byte[] bytes = md.ComputeHash(UTF8Encoding.UTF8.GetBytes(runicStr));
		md.Clear();
	
		string hash = string.Empty;
		for (int i=0; i<bytes.Length; i++) {
			hash += bytes[i].ToString("x2");
		}
		return hash;
	}
}
