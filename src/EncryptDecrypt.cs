/*
 * Start passes key to Encryption.SetKey; on each Update, a set encrypt or decrypt flag is cleared
 * and Encryption's result for input is logged.
 */
using UnityEngine;
using Lanneza;

public class EncryptDecrypt : MonoBehaviour {
	public string input;
 	public string key;
 	public bool encrypt;
 	public bool decrypt;

	void Start () {
		Encryption.SetKey (key);
	}
	
	// Update is called once per frame
	void Update () {
		if (encrypt)
		{
			encrypt = false;
			Debug.Log(Encryption.Encrypt(input));
		}
		if (decrypt)
		{
			decrypt = false;
			Debug.Log(Encryption.Decrypt(input));
		}
	}
}
