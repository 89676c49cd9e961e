/*
 * Draws a tutorial overlay around a highlighted UI Image and shows the hint for one step. OnOpen
 * reads Tag as the highlight Image, a 1-based step and an optional guide kind. It places the
 * corner masks at the highlight's top-left and bottom-right corners and activates the hint object
 * that matches the kind. The panel stays open until a Guid_Close event arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideMediator : UIMediator
{
    private Image Image_left_top;
    private Image Image_top;
    private Image Image_right_bottom;
    private Image Image_bottom;


    private Image highLightImage;

    private int step = 0;

    private int guidType = 0;

    private Transform[] stepObjs = new Transform[3];

    private Transform guidNightTran;

    /// <summary>
    /// World z offset added to both corner positions.
    /// </summary>
    private float offset_Z = -10;

    private Transform[] stepObjs_story = new Transform[6];

    public GuideMediator()
    {

    }

    public override void BindElement()
    {
        base.BindElement();
        Image_left_top = FindComponet<Image>("Image_left_top");
        Image_top = FindComponet<Image>("Image_top");
        Image_right_bottom = FindComponet<Image>("Image_right_bottom");
        Image_bottom = FindComponet<Image>("Image_bottom");

        for (int i = 0; i < stepObjs.Length; i++)
        {
            stepObjs[i] = FindComponet<Transform>("Guide_1_Step_" + (i + 1));
        }

        guidNightTran = FindComponet<Transform>("Guide_2_Step_1");

        for (int i = 0; i < stepObjs_story.Length; i++)
        {
            stepObjs_story[i] = FindComponet<Transform>("Guide_3_Step_" + (i + 1));
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();

        var tag = Tag as object[];
        // Tag must be an object[] with at least two elements: the Image to frame and an int step.
        highLightImage = (Image)tag[0];
        step = (int)tag[1];

        try
        {
            // When tag[2] is absent the kind is 0. If it is present but not an int, the cast
            // throws and the catch also falls back to 0.
            guidType = tag.Length > 2 ? (int)tag[2] : 0;
        }
        catch (System.Exception)
        {
            guidType = 0;
        }

        var allSize = highLightImage.rectTransform.sizeDelta;

        var centerPos = highLightImage.transform.position;

        // Root scale converts canvas sizes into world offsets below, and converts the world gap
        // back into a canvas height afterwards.
        var scale = Singleton<UIManager>.Instance.root.localScale.x;

        var xW = allSize.x * 0.5f;
        var yH = allSize.y * 0.5f;

        var aimPos_1 = centerPos + new Vector3((-xW) * scale, yH * scale, offset_Z);
        // allSize.x - xW equals xW, so the two points lie at plus and minus half the size from the
        // highlight's position. For example, size 200x100 at scale 0.01 gives offsets (-1, 0.5)
        // and (1, -0.5).
        var aimPos_2 = centerPos + new Vector3((allSize.x - xW) * scale, -(allSize.y - yH) * scale, offset_Z);

        Image_left_top.transform.position = Image_top.transform.position = aimPos_1;
        Image_right_bottom.transform.position = Image_bottom.transform.position = aimPos_2;

        // Height is the world y gap between the corners divided by scale, which is the highlight's
        // own height: 1 / 0.01 = 100 in the example above. The width is kept.
        Image_right_bottom.rectTransform.sizeDelta = Image_left_top.rectTransform.sizeDelta = new Vector2(Image_left_top.rectTransform.sizeDelta.x, (Image_left_top.transform.position.y - Image_right_bottom.transform.position.y) * (1f / scale));

        // Kind 0 has three steps and kind 2 has six; only the object whose 1-based number equals
        // step is shown, so a step out of range hides all of them. Kind 1 has a single hint, and
        // other kinds show none.
        if (guidType == 0)
        {
            for (int i = 0; i < stepObjs.Length; i++)
            {
                stepObjs[i].gameObject.SetActive((step == (i + 1)));
            }
        }
        else if (guidType == 1)
        {
            guidNightTran.gameObject.SetActive(true);
        }
        else if (guidType == 2)
        {
            for (int i = 0; i < stepObjs_story.Length; i++)
            {
                stepObjs_story[i].gameObject.SetActive((step == (i + 1)));
            }
        }
    }

    public override void OnRegister()
    {
        base.OnRegister();
        RegisterEvent("Guid_Close", OnGuid_Close);
    }

    public override void OnUnRegister()
    {
        base.OnUnRegister();
        UnRegisterEvent("Guid_Close", OnGuid_Close);
    }

    private void OnGuid_Close(GameEvent e)
    {
        ToCloseMenu();
    }
}
