/*
 * Displays an ability icon over a tower, scaling it with the main camera's orthographic size. The
 * timed Show runs a coroutine that either fades the icon out or holds it and then blinks it. The
 * coroutine stops early if the tower dies or a watched object is destroyed, then asks the tower to
 * remove this effect.
 */
using UnityEngine;
using System.Collections;

public class ActiveAbilityEffect : MonoBehaviour
{
	public static float BLINK_TIME = 4f;
	public MeshRenderer mr;
	public Transform icon;
	//Не давать последнему ушедшему эффекту удалить бафф
	[HideInInspector]
	public double replaceBuffID;

	private UnitTower ut;
	private Vector3 scale;
	private Transform thisT;
	private Camera cam;
	private float prevOrthoSize;
	private Quaternion lookCamRotation = Quaternion.Euler(new Vector3(315, 225, 90));
	private GameObject removeGO;
	private bool removeIfNull;
	private float _alpha = 1f;
	private Color color;
	private bool isCamouflageBuff;

	void Awake()
	{
		thisT = transform;
		cam = Camera.main;
		color = mr.material.GetColor("_Color");
	}

	void Update()
	{
		if(cam == null)
			return;

		// prevOrthoSize starts at 0, so the first frame with a non-zero size sets the scale; an
		// orthographic size of 8 gives a uniform scale of 2.
		if(prevOrthoSize != cam.orthographicSize)
		{
			prevOrthoSize = cam.orthographicSize;
			float size = cam.orthographicSize / 4f;
			scale.x = size;
			scale.y = size;
			scale.z = size;
			
			thisT.localScale = scale;
		}

		icon.rotation = lookCamRotation;
	}

	public void Show(string texName)
	{
		SetTexture(texName);
	}

	public void Show(UnitTower ut, string texName, float duration, float blinkTime, double replaceBuffID = -1, GameObject removeGO = null)
	{
		this.replaceBuffID = replaceBuffID;
		this.ut = ut;

		if(texName == "camouflage")
			isCamouflageBuff = true;

		if(removeGO != null)
		{
			this.removeGO = removeGO;
			removeIfNull = true;
		}

		SetTexture(texName);
		StartCoroutine(show(ut, duration, blinkTime));
	}

	private void SetTexture(string texName)
	{
		Texture tex = Resources.Load("Textures/Abilities/" + texName) as Texture;
		
		if(tex != null)
			mr.material.SetTexture("_MainTex", tex);
	}

	IEnumerator show(UnitTower ut, float duration, float blinkTime)
	{
		if(blinkTime == 0)
		{
			float endTime = Time.time + duration;

			while(Time.time < endTime && ut != null && ut.IsDead() == false)
			{
				// Linear fade from 1 to 0: with duration 4, alpha is 0.75 after one second. This
				// branch ignores removeGO.
				SetAlpha(Mathf.Max(endTime - Time.time, 0) / duration);
				yield return null;
			}
		}
		else
		{
			// Steady for duration minus blinkTime, then alpha toggles every 0.4 s; duration 10 and
			// blinkTime 4 give 6 s steady and about 10 toggles.
			float endTime = Time.time + duration - blinkTime;
			
			while(Time.time < endTime && ut != null && ut.IsDead() == false)
			{
				if(removeIfNull && removeGO == null)
					break;

				yield return null;
			}
			
			endTime = Time.time + blinkTime;

			while(Time.time < endTime && ut != null && ut.IsDead() == false)
			{
				// Toggles back to _alpha rather than 1, so a camouflage effect dimmed by
				// ApplyAlpha blinks at that level.
				SetAlpha(color.a != 0 ? 0 : _alpha);

				if(removeIfNull && removeGO == null)
					break;

				yield return new WaitForSeconds(0.4f);
			}
		}

		if(ut != null)
			ut.RemoveActiveAbilityEffect(this);
	}

	public void SetColor(Color color)
	{
		this.color = color;
		mr.material.SetColor("_Color", color);
	}

	void SetAlpha(float alpha)
	{
		color.a = alpha;
		mr.material.SetColor("_Color", color);
	}

	public void SetVisible(bool value)
	{
		mr.enabled = value;
	}

	public void ApplyAlpha(float buffsAlpha)
	{
		if(isCamouflageBuff)
		{
			_alpha = buffsAlpha;
			SetAlpha(buffsAlpha);
		}
	}
}
