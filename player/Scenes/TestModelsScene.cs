using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The test-models screen (no script loads it by name; the player registers it as "TestModels"):
/// the model camera and the model's place, PanelTestModels under the UI camera with the drag area
/// (DragTestModel) that turns the model, and the character prefabs it shows, one per character id,
/// kept under an inactive holder as assets: each carries the character's parts and its outfit
/// material (named from '0') with the two kits.
/// </summary>
static class TestModelsScene
{
    const int Characters = 9;

    public static void Build()
    {
        GameObject root = global::Build.Obj("TestModels", null, false);
        Transform prefabs = global::Build.Obj("Prefabs", root.transform, false).transform;
        GameObject ui = global::Build.Obj("UI Root", root.transform);
        ui.AddComponent<UIRoot>();
        Transform cam = global::Build.Obj("Camera", ui.transform).transform;
        cam.gameObject.AddComponent<Camera>();
        cam.gameObject.AddComponent<UICamera>();

        PanelTestModels panel = global::Build.Add<PanelTestModels>("PanelTestModels", cam);
        panel.mainCamera = MatchScene.MainCamera(root.transform);
        panel.mainCamera.transform.localPosition = new Vector3(0, 2, -10);
        panel.geo = global::Build.Obj("Geo", root.transform).transform;
        panel.rotationModel = 90;
        DragTestModel drag = global::Build.Add<DragTestModel>("DragTestModel", panel.transform);
        drag.panelTest = panel;
        drag.gameObject.AddComponent<BoxCollider>();

        panel.listCharacters = new List<CharacterBase>();
        for (int i = 0; i < Characters; i++)
        {
            string name = "Character" + i.ToString("D2");
            CharacterBase character = global::Build.Add<CharacterBase>(name, prefabs);
            character.renderElement = character.gameObject.AddComponent<Renderer>();
            character.renderElement.materials = new Material[] { new Material { name = "0_dress" } };
            character.textureP1 = new Texture2D(1, 1) { name = name + "_P1" };
            character.textureP2 = new Texture2D(1, 1) { name = name + "_P2" };
            character.characterAlteredState = character.gameObject.AddComponent<CharacterAlteredStates>();
            character.abilityController = character.gameObject.AddComponent<AbilityController>();
            character.characterAnimator = character.gameObject.AddComponent<CharacterAnimator>();
            panel.listCharacters.Add(character);
        }
        global::Build.Fill(root);
        root.SetActive(true);
    }
}
