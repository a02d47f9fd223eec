/*
 * Loads four shared UI materials once at init and exposes them. Extension methods swap an Image's
 * material, or a Button's target graphic material, to grayscale or flicker. Turning an effect off
 * sets the material to null, which puts the graphic back on its default material, so a toggle also
 * drops any other custom material it had.
 */
using AlkaidEngine;
using UnityEngine;
using UnityEngine.UI;

public class DynamicMaterialSystem : GameSystem
{
    public Material GrayMaterial;
    public Material FlickerMateril;
    public Material UISHinyMaterial;
    public Material SelectedFlickerMaterial;
   
    
    public override void Init()
    {
        GrayMaterial = ModuleLocator.Resource.LoadAsset<Material>("M_GrayUI");
        // A missing material is only logged; the field stays null and the toggles will then assign
        // null.
        if (GrayMaterial == null)
        {
            Log.Error("M_GrayUI is null");
        }
        
        FlickerMateril = ModuleLocator.Resource.LoadAsset<Material>("M_UI_Flicker");
        if (FlickerMateril == null)
        {
            Log.Error("M_UI_Flicker is null");
        }
        
        UISHinyMaterial = ModuleLocator.Resource.LoadAsset<Material>("M_UI-Effect-Shiny");
        if (UISHinyMaterial == null)
        {
            Log.Error("M_UI-Effect-Shiny is null");
        }

        SelectedFlickerMaterial = ModuleLocator.Resource.LoadAsset<Material>("M_SelectedFlicker");
        if (SelectedFlickerMaterial == null)
        {
            Log.Error("M_SelectedFlicker is null");
        }
    }
}

public static class UGUIDynamicMaterialExtensions
{
    
    public static void ToggleGrayscale(this Image image, bool enable)
    {
        if (enable)
        {
            image.material = GameSystemLocator.DynamicMaterialSystem.GrayMaterial;
        }
        else
        {
            image.material = null;
        }
    }
    
    public static void ToggleFlicker(this Image image, bool bFlicker)
    {
        if (bFlicker)
        {
            image.material = GameSystemLocator.DynamicMaterialSystem.FlickerMateril;
        }
        else
        {
            image.material = null;
        }
    }
    
    public static void ToggleGrayscale(this Button button, bool enable)
    {
        // Changes the button's target graphic, not the button itself; the flicker toggle exists
        // only for Image.
        if (enable)
        {
            button.targetGraphic.material = GameSystemLocator.DynamicMaterialSystem.GrayMaterial;
        }
        else
        {
            button.targetGraphic.material = null;

        }
    }
}
