/*
 * Keeps a UI Toggle in step with SoundEffecter's sound setting: Start shows the stored status, and
 * every later change writes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggle : MonoBehaviour {
	private Toggle toggle;
	// Use this for initialization
	void Start () {
		toggle = this.GetComponent<Toggle> ();
		toggle.isOn = SoundEffecter.GetSoundPlayStatus ();
		toggle.onValueChanged.AddListener (delegate(bool value) {
			SoundEffecter.SetSoundPlayStatus(value);
		});
	
	}
	public void SoundplayToggle(bool playing){
		SoundEffecter.SetSoundPlayStatus (playing);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
