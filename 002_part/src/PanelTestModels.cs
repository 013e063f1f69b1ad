/*
 * Test bench for character models that shows one instance of the selected prefab under geo. UI
 * events step through the list, fire animator actions, switch the dress texture, swap camera views
 * and spin the model by dragging. The id, rotation, color and camera choices carry over when the
 * model changes, while the running flag resets with each new model.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class PanelTestModels : MonoBehaviour
{
	public int rotationModel;

	public Camera mainCamera;
	public Transform geo;
	public List<CharacterBase> listCharacters;
	public CharacterBase character;
	public int id;

	bool isRunning;
	bool isCameraStandard;
    float currentRot;
	bool isBlue;

	void Start()
	{
		id = 0;
        currentRot = 180.0f;
		isBlue = true;

		LoadCharacter(id);
		isCameraStandard = true;
		SetCamera();
	}

	/// <summary>
	/// The old instance is destroyed before the new one is made, so only one model exists at a
	/// time. The new model keeps the current drag rotation and color.
	/// </summary>
	void LoadCharacter(int id)
	{
		if (character != null)
		{
			Destroy(character.gameObject);
		}

		character = Instantiate(listCharacters[id], geo, false);
        character.transform.localEulerAngles = new Vector3(0, currentRot, 0);
        character.characterAnimator.DoComein();
		character.characterAnimator.DoUpdateFactorSpeed(1.0f);
		SetColor();

		isRunning = false;
	}

	void SetCamera()
	{
		// The standard view uses a perspective camera behind and above the model. The other view
		// places an orthographic camera 14 units up looking straight down and tilts the model by
		// rotationModel degrees.
		if (isCameraStandard)
		{
			mainCamera.transform.DOMove(new Vector3(0, 2.0f, -10), 0.3f);
			mainCamera.transform.DORotate(Vector3.zero, 0.3f);

			geo.DORotate(Vector3.zero, 0.5f);
			mainCamera.orthographic = false;
		}
		else
		{
			mainCamera.transform.DOMove(new Vector3(0, 14, 0), 0.3f);
			mainCamera.transform.DORotate(new Vector3(90, 0, 0), 0.3f);

			geo.DORotate(new Vector3(rotationModel, 0, 0), 0.3f);
			mainCamera.orthographic = true;
		}
	}

	void SetColor()
	{
		if (isBlue)
		{
			character.renderElement.materials[character.idMatDress].SetTexture("_MainTex", character.textureP1);
		}
		else
		{
			character.renderElement.materials[character.idMatDress].SetTexture("_MainTex", character.textureP2);
		}
	}

    //EVENTOS
    public void OnComein()
	{
		character.characterAnimator.DoComein();
	}

	public void OnIdle2()
	{
		character.characterAnimator.DoOtherIdle(2);
	}

	public void OnIdle3()
	{
		character.characterAnimator.DoOtherIdle(3);
	}

	public void OnComeout()
	{
		character.characterAnimator.DoComeout();
	}

	public void OnCharge()
	{
		character.characterAnimator.DoRun(false);
		character.characterAnimator.DoCharge(true);
	}

	public void OnHit()
	{
		character.characterAnimator.DoHit();
	}

	public void OnRun()
	{
		isRunning = !isRunning;
		character.characterAnimator.DoRun(isRunning);
	}

	public void OnPrior()
	{
		// Both directions wrap: stepping back from 0 goes to the last index, and stepping past the
		// last index goes to 0.
		id--;
		if (id < 0)
		{
			id = listCharacters.Count - 1;
		}

		LoadCharacter(id);
	}

	public void OnNext()
	{
		id++;
		if (id == listCharacters.Count)
		{
			id = 0;
		}

		LoadCharacter(id);
	}

	public void OnChangeCamera()
	{
		isCameraStandard = !isCameraStandard;
		SetCamera();
	}

	public void OnChangeColor()
	{
		isBlue = !isBlue;
		SetColor();
	}

    public void OnDrag(Vector2 delta)
    {
        // 0.2 degrees per pixel, so dragging 50 pixels to the right turns the model by -10
        // degrees.
        currentRot -= delta.x * 0.2f;
        character.transform.localEulerAngles = new Vector3(0, currentRot, 0);
    }
}
