/*
 * A breakable box. Knocks count down until the crack appears. Acid drops into the crack then count
 * down and tint it greener, and once all drops are used the box splits into two broken halves
 * under the same parent. The split waits while the level's stunt double is active and then needs a
 * later drop.
 */
using UnityEngine;

public class SolidBoxBehaviour : MonoBehaviour {
	public AudioSource Source;
	public SoundEffect SfxCrack;
	public SoundEffect SfxAcidBurn;
	public int NumberOfKnocksBeforeBreaking = 5;
	public int NumberOfDropsBeforeBreaking = 5;
	
	public GameObject LeftBrokenBoxPrefab;
	public GameObject RightBrokenBoxPrefab;
	public GameObject Crack;
	public Vector3 LeftBrokenBoxOffset = new Vector3(-0.5f, 0);
	public Vector3 RightBrokenBoxOffset = new Vector3(0.5f, 0);
	public float ExplosiveForce = 10;
	
	private bool readyToBreak;
	
	public void Knock () {
		if(NumberOfKnocksBeforeBreaking > 0)
		{
			NumberOfKnocksBeforeBreaking --;
			if(NumberOfKnocksBeforeBreaking == 0){
				Crack.SetActive (true);
				LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxCrack);
			}
		}
	}
	
	public void DropAcid () {
		// Acid arriving before the crack opens only logs a warning; the drop is still counted.
		if(NumberOfKnocksBeforeBreaking > 0)
		{
			Trace.LogWarning (TracingOptions.Puzzle, "Dropping acid before crack is open!");
		}
		if(NumberOfDropsBeforeBreaking > 0)
		{
			NumberOfDropsBeforeBreaking --;
			LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxAcidBurn);
			// The tint moves by one over the drops left. With 5 drops, 4, 3, 2, 1 and 0 remain
			// after each drop, giving 0.25, 0.33, 0.5, 1 and 1.
			Crack.GetComponent<SpriteRenderer> ().color = Color.Lerp(Color.white, Color.green, NumberOfDropsBeforeBreaking == 0 ? 1 : 1f/NumberOfDropsBeforeBreaking);
			if(NumberOfDropsBeforeBreaking == 0){
				readyToBreak = true;
			}
		}
		// readyToBreak persists, so a drop arriving after the stunt double is hidden breaks the
		// box.
		if(readyToBreak && LevelManager.Instance.StuntDouble.gameObject.activeSelf == false)
			Break();
	}
	
	void Break()
	{
		var leftBrokenBox = (GameObject) Instantiate (LeftBrokenBoxPrefab, transform.position + LeftBrokenBoxOffset, Quaternion.identity);
		var rightBrokenBox = (GameObject) Instantiate (RightBrokenBoxPrefab, transform.position + RightBrokenBoxOffset, Quaternion.identity);
		leftBrokenBox.name = "LeftBox";
		rightBrokenBox.name = "RightBox";
		var leftBrokenBoxTransform = leftBrokenBox.transform;
		var parent = transform.parent;
		rightBrokenBox.transform.parent = parent;
		leftBrokenBoxTransform.parent = parent;
		LevelManager.Instance.SoundSystem.PlayCrack();
		gameObject.SetActive(false);	
	}
}
