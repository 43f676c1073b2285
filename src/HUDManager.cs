/*
 * Holds the in-game HUD: points texts, a fill bar, three star images with halos, and full-screen
 * overlays. It also runs two coroutine effects: a white crash flash that ends on a broken-screen
 * image, and a pulse on the mid-points text. GameManager drives all of it through the public
 * methods.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

public class HUDManager : MonoBehaviour {

    /// <summary>
    /// Static singleton reference; Awake removes duplicate HUDs.
    /// </summary>
    public static HUDManager instance = null;

    public GameObject endGamePanel;
    public EndGameMessagePanel endGameMessagePanel;
    public SecondChanceBehavior secondChancePanel;	
	public Text pointsText;
	public Text midPoints;
	public Image filledBar;
	public Image fullScreenWhite;
	public Image brokenScreen;
	public List<Text> midPointsTexts;
    public Button settingsButton;
    public Button tutorialButton;
	public Image starLeft, starMid, starRight;
	public Sprite starLeftDisabled, starMidDisabled, starRightDisabled;
	/// <summary>
	/// Captured in Awake from the sprites assigned in the scene, so ActivateStar can restore them
	/// after DeactiveStar swaps in the disabled ones.
	/// </summary>
	Sprite starLeftEnabled, starMidEnabled, starRightEnabled;
	Behaviour haloLeft, haloMid, haloRight;
	Color32 starColor = new Color32 (60, 37, 37, 255);



    /// <summary>
    /// Initialization goes on after Destroy, because Unity destroys the object only at the end of
    /// the frame.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
			DontDestroyOnLoad (this);
		}
		else if (instance != this)
			Destroy (gameObject);
		brokenScreen.enabled = false;
		fullScreenWhite.enabled = false;
		starLeftEnabled = starLeft.sprite;
		starMidEnabled = starMid.sprite;
		starRightEnabled = starRight.sprite;
		// Halo components are fetched by type name and cast to Behaviour so they can be switched
		// on and off.
		haloLeft = (Behaviour)starLeft.GetComponent ("Halo");
		haloMid = (Behaviour)starMid.GetComponent ("Halo");
		haloRight = (Behaviour)starRight.GetComponent ("Halo");
		haloLeft.enabled = false;
		haloMid.enabled = false;
		haloRight.enabled = false;
		ResetAll ();
        Physics2D.queriesHitTriggers = true;
	}

	public void MakeBlink () {
		StartCoroutine (BlinkOperation ());
	}

	public void DisableWhiteBackground () {
		fullScreenWhite.enabled = false;
	}

	public void EnableBrokenScreen () {
		brokenScreen.enabled = true;
	}

	public void DisableBrokenScreen () {
		brokenScreen.enabled = false;
	}

	public void BlinkMidText () {
		StartCoroutine ("BlinkMidTextOperation");
	}

	/// <summary>
	/// Alpha climbs to 0.5 at 3 per second (about 0.17 s), then the broken screen turns on and
	/// alpha fades back to 0 at the same rate before the overlay is disabled.
	/// </summary>
	IEnumerator BlinkOperation () {
		Color color = Color.white;
		color.a = 0;
		fullScreenWhite.color = color;
		fullScreenWhite.enabled = true;
		while (color.a < 0.5f) {
			color.a += Time.deltaTime * 3;
			fullScreenWhite.color = color;
			yield return new WaitForEndOfFrame ();
		}

		EnableBrokenScreen ();

		while (color.a > 0) {
			color.a -= Time.deltaTime * 3;
			fullScreenWhite.color = color;
			yield return new WaitForEndOfFrame ();
		}
		color.a = 0;
		fullScreenWhite.color = color;
		fullScreenWhite.enabled = false;
	}

	/// <summary>
	/// Alpha goes 0.2 to 0.5 to 0.2 at 2 per second, and the scale grows by 0.01 per frame on the
	/// way up and shrinks on the way down. At 60 fps, for example, that is about 9 frames each way,
	/// a peak near 1.09. The scale is reset to one at the end.
	/// </summary>
	IEnumerator BlinkMidTextOperation () {
		Color color = midPoints.color;
		Vector3 scale = Vector3.one;
		color.a = 0.2f;
		midPoints.color = color;

		while (color.a < 0.5f) {
			color.a += Time.deltaTime * 2;
			scale += Vector3.one / 100;
			midPoints.color = color;
			midPoints.gameObject.transform.localScale = scale;
			yield return new WaitForEndOfFrame ();
		}

		while (color.a > 0.2f) {
			color.a -= Time.deltaTime * 2;
			scale -= Vector3.one / 100;
			midPoints.color = color;
			midPoints.gameObject.transform.localScale = scale;
			yield return new WaitForEndOfFrame ();
		}
		color.a = 0.2f;
		midPoints.color = color;
		midPoints.gameObject.transform.localScale = Vector3.one;
	}


	public void ResetAll () {
		DisableBrokenScreen ();
		DisableWhiteBackground ();
		DeactiveStar (1);
		DeactiveStar (2);
		DeactiveStar (3);
	}

	/// <summary>
	/// Numbers other than 1 to 3 match no case and change nothing.
	/// </summary>
	public void DeactiveStar (int number) {
		switch (number) {
		case 1: {
			starLeft.sprite = starLeftDisabled;
				haloLeft.enabled = false;
			break;
			}
		case 2: {
			starMid.sprite = starMidDisabled;
			haloMid.enabled = false;
			break;
			}
		case 3: {
			starRight.sprite = starRightDisabled;
				haloRight.enabled = false;
			break;
			}
		}
	}

	/// <summary>
	/// Only restores the enabled sprite; the halo stays in whatever state it was.
	/// </summary>
	public void ActivateStar (int number) {
		switch (number) {
		case 1: {
			starLeft.sprite = starLeftEnabled;
			break;
			}
		case 2: {
			starMid.sprite = starMidEnabled;
			break;
			}
		case 3: {
			starRight.sprite = starRightEnabled;
			break;
			}
		}
	}
}
