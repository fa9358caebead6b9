/*
 * Spins a wheel sprite. rotationPower grows while useFlag is set and decays by DownRotationPower
 * per second. It feeds animeCount, and each MaxAnimeSpan passed steps the frame forward, or
 * backward when flipFlag is set, wrapping among AnimeMax frames. In game mode power climbs only up
 * to MinPower.
 */
using UnityEngine;

public class WheelManager : FurnitureManager {
	public bool useFlag = false;
	public float animeCount = 0f;
	public float rotationPower = 0f;
	public int animeIndexCount = 0;
	public bool flipFlag = false;
	public const float MaxAnimeSpan = 3.0f;
	public const float MaxAnimeFrame = 24.0f;
	public bool gameFlag = false;
	private float sePlayTime;
	private int AnimeMax = 3;

	public float AddRotaionPower = 22f;
	public float DownRotationPower = 7.0f;
	public float MaxPower = 80.0f;
	public float MinPower = 80.0f;

	public float timeScale = 1f;
	/// <summary>
	/// Every rate here scales with timeScale; 0 freezes the wheel.
	/// </summary>
	private float DeltaTime {
		get {
			return Time.deltaTime * timeScale;
		}
	}

	// Use this for initialization
	void Start () {
		Init ();

		ChangeSprite (itemNo);

		if (gameFlag && itemNo <= 0) {
			ChangeSprite (1);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (useFlag) {
			if (gameFlag) {
				if (rotationPower < MinPower) {
					rotationPower += AddRotaionPower * DeltaTime;
					if (rotationPower > MinPower)
						rotationPower = MinPower;
				}
			} else {
				rotationPower += AddRotaionPower * DeltaTime;
			}
			if (rotationPower >= MaxPower)
				rotationPower = MaxPower;
			// Accumulates only while in use, so the sound repeats about once per scaled second of
			// use.
			sePlayTime += DeltaTime;
		}
		// A while loop lets a large step advance several frames in one Update, e.g. animeCount 7
		// with span 3 advances two frames and leaves 1.
		while (animeCount >= MaxAnimeSpan) {
			if (flipFlag == false) {
				animeIndexCount++;
				if (animeIndexCount >= AnimeMax)
					animeIndexCount = 0;
			} else {
				animeIndexCount--;
				if (animeIndexCount < 0)
					animeIndexCount = AnimeMax - 1;
			}
			animeCount -= MaxAnimeSpan;
			itemSprite.spriteName = "wheel_" + itemNo + "_" + (animeIndexCount + 1);

		}

		animeCount += rotationPower * DeltaTime;
		rotationPower -= DownRotationPower * DeltaTime;

		if (rotationPower <= 0.0f) {
			rotationPower = 0.0f;
		}

		if (sePlayTime > 1) {
			SoundManager.PlaySE ("Wheel");
			sePlayTime = 0;
		}
	}

	public void StartRotation(bool flip) {
		useFlag = true;
		flipFlag = flip;
		// Adds a kick worth 30 frames of growth at the current frame time, e.g. 22*30*0.0167 is
		// about 11 at 60 fps with timeScale 1.
		rotationPower += AddRotaionPower * 30  * DeltaTime;
		SoundManager.PlaySE ("Wheel");
	}

	public void Stop() {
		rotationPower = 0.0f;
		useFlag = false;
	}

	public void Reset() {
		animeCount = 0f;
		rotationPower = 0.0f;
		animeIndexCount = 0;
	}
}
