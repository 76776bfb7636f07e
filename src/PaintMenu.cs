/*
 * Drives the car paint screen. It moves through five tool panels in a fixed order, passes brush,
 * decal, color and material choices to a TexturePainter, and stores per-car choices in
 * PlayerPrefs. BeginPaint must run first, because it sets infoCar, the save path and the painter's
 * base texture. ResetTexture, OnClickMainTexture and BackAndSaveTexture all depend on those. While
 * painting, the car body material shows the painter's canvas texture, so strokes appear directly
 * on the car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class PaintMenu : MonoBehaviour
{
    [Header("GENERAL")]
    public TexturePainter myTexturePainter;
    public GameObject ColorPicker;
    public GameObject flecheLeft;
    public GameObject flecheRight;

    [Header("REALTIME")]
    public CarInfoSmash infoCar;
    public string FilePathTexture;
    /// <summary>
    /// Filled in Awake in the same order as allDecals, so index i here is the button that shows
    /// allDecals[i].
    /// </summary>
    public List<RectTransform> allRectDecal;

    [Header("SELECT TOOL")]
    public GameObject toolTexture;
    public GameObject toolPaint;
    public GameObject toolDecal;
    public GameObject toolRender;
    public GameObject toolRepaint;
    public Text txtSelectTool;

    [Header("TOOL PAINT")]
    public float defautlBrushSize = 0.35f;
    public Image BrushColor;
    public Slider BrushSize;

    [Header("TOOL REPAINT")]
    public Image RepaintColor;

    [Header("TOOL DECAL")]
    public float defautlDecalSize = 0.2f;
    public Sprite[] allDecals;
    public Transform ScrollContent;
    public RectTransform ScrollContentSize;
    public GameObject DecalPrefab;
    public RectTransform SelectSprite;
    public Slider DecalRotation;
    public Slider DecalSize;

    [Header("TOOL TEXTURE")]
    public Image mainTexture1;
    public Image mainTexture2;
    public Image mainTexture3;
    public Image mainTexture4;
    public Image mainTexture5;
    public Button mainTextureBT3;
    public Button mainTextureBT4;
    public Button mainTextureBT5;
    public Text textBestCP;

    /// <summary>
    /// Index of the active tool, kept between 0 and 4: 0 texture, 1 paint, 2 decal, 3 render, 4
    /// repaint, matching the cases in SwitchTool.
    /// </summary>
    private int selectTool = 0;

    /// <summary>
    /// Maps a label's exact text to its replacement string for SetText.
    /// </summary>
    Dictionary<string, string> dict = new Dictionary<string, string>();

    /// <summary>
    /// The dictionary is filled at construction, so it is ready before Awake calls SetText.
    /// </summary>
    public PaintMenu()
    {
        dict.Add("DECAL SIZE", "贴纸大小");
        dict.Add("DECAL ROTATION", "贴纸旋转");
        dict.Add("MATERIAL EFFECT", "材料效果");
        dict.Add("GLOSS", "光泽");
        dict.Add("MATTE", "磨砂");
        dict.Add("REPAINT COLOR", "重绘颜色");
        dict.Add("BRUSH COLOR", "画笔颜色");
        dict.Add("BRUSH SIZE", "画笔大小");
    }

    public void Awake()
    {
        // Content height is 100 units per decal, halved, with the width unchanged; 10 decals give
        // a height of 500.
        ScrollContentSize.sizeDelta = new Vector2(ScrollContentSize.sizeDelta.x, (allDecals.Length * 100) / 2f);
        for (int i = 0; i < allDecals.Length; i++)
        {
            // Each button gets its loop index as ID and the matching sprite.
            GameObject OneDecal = Instantiate(DecalPrefab, ScrollContent);
            OneDecal T = OneDecal.GetComponent<OneDecal>();
            T.ID = i;
            T.imgDecal.sprite = allDecals[i];
            allRectDecal.Add(OneDecal.GetComponent<RectTransform>());
        }

        // Relabels the text inside four tool panels; the texture panel is not passed.
        SetText(toolDecal.transform);
        SetText(toolRender.transform);
        SetText(toolRepaint.transform);
        SetText(toolPaint.transform);

    }

    public void BeginPaint()
    {
        // Each session starts on the texture tool and edits whichever car the garage currently
        // shows.
        selectTool = 0;
        infoCar = Config.MyGarage.currentCar;

        SwitchTool();

        // SwitchTool shows only the right arrow for tool 0, and both arrows are then turned on
        // here.
        flecheRight.SetActive(true);
        flecheLeft.SetActive(true);

        myTexturePainter.gameObject.SetActive(true);
        myTexturePainter.Init();

        // One saved image per car; car ID 3 gives car3.jpg under the persistent data folder.
        FilePathTexture = Application.persistentDataPath + "/car" + infoCar.ID + ".jpg";

        // The car's current texture becomes the painter's base before the body material is pointed
        // at the canvas. Reversing these two lines would make the base the canvas itself.
        myTexturePainter.baseMaterial.mainTexture = infoCar.BodyTexture.mainTexture;
        infoCar.BodyTexture.mainTexture = myTexturePainter.canvasTexture;

        // Sliders are reset to their defaults, and the three handlers are then called directly so
        // the painter receives these values.
        BrushSize.value = defautlBrushSize;

        DecalSize.value = defautlDecalSize;
        DecalRotation.value = 0;

        OnDecalSizeChanged();
        OnDecalRotationChanged();
        OnBrushSizeChanged();

        // The number of finished runs gates the extra textures below.
        int cp = PlayerPrefs.GetInt("finishedrun", 0);
        textBestCP.text = "完成比赛 : <color=orange>" + cp + "x</color>";

        // Each car owns five consecutive entries in allBodyTextures, starting at ID*5; car ID 2
        // uses entries 10 to 14.
        mainTexture1.sprite = CreateSpriteFromTexture(Config.MyGarage.allBodyTextures[infoCar.ID*5 ]);
        mainTexture2.sprite = CreateSpriteFromTexture(Config.MyGarage.allBodyTextures[infoCar.ID*5 +1]);
        mainTexture3.sprite = CreateSpriteFromTexture(Config.MyGarage.allBodyTextures[infoCar.ID * 5 +2]);
        mainTexture4.sprite = CreateSpriteFromTexture(Config.MyGarage.allBodyTextures[infoCar.ID * 5 + 3]);
        mainTexture5.sprite = CreateSpriteFromTexture(Config.MyGarage.allBodyTextures[infoCar.ID * 5 + 4]);

        // Slots 3 and 4 need 2 finished runs and slot 5 needs 4, unless UNLOCKALL is set. With cp
        // = 3, buttons 3 and 4 are enabled and 5 stays disabled.
        if (cp >= 2 || Config.UNLOCKALL)
        {
            mainTextureBT3.interactable = true;
            mainTextureBT4.interactable = true;
        }
        else
        {
            mainTextureBT3.interactable = false;
            mainTextureBT4.interactable = false;
        }
        if (cp >= 4 || Config.UNLOCKALL)
        {
            mainTextureBT5.interactable = true;
        }
        else
        {
            mainTextureBT5.interactable = false;
        }

    }

    /// <summary>
    /// Casts to Texture2D, so any other texture type throws. The sprite covers the whole texture,
    /// with a centered pivot and 100 pixels per unit.
    /// </summary>
    Sprite CreateSpriteFromTexture(Texture tex)
    {
        return Sprite.Create((Texture2D)tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100);
    }

    public void BackAndSaveTexture()
    {
        // Writes only when the painter reports changes; the painter is deactivated either way.
        if (myTexturePainter.HaveToSave)
        {
            myTexturePainter.SaveTextureOnHDD(FilePathTexture);
        }
        myTexturePainter.gameObject.SetActive(false);

    }

    public void ResetTexture()
    {
        // Clearing the flag first means a following BackAndSaveTexture will not write the reset
        // canvas back to disk.
        myTexturePainter.HaveToSave = false;
        myTexturePainter.ClearBrushes();

        // The stored texture choice for this car defaults to 0 and is clamped to 0..5 before it
        // selects entry ID*5 + matID.
        int matID = PlayerPrefs.GetInt("car" + infoCar.ID + "-texture", 0);
        matID = Mathf.Clamp(matID, 0, 5);
        
        myTexturePainter.baseMaterial.mainTexture = Config.MyGarage.allBodyTextures[(infoCar.ID*5)+matID];

        // Deleting the saved image discards this car's painted version.
        if (File.Exists(FilePathTexture))
        {
            File.Delete(FilePathTexture);
        }
        if (Config.DEBUG)
        {
            Debug.Log("Reset texture");
        }
    }

    public void OnUndo()
    {
        myTexturePainter.UndoLastBrush();
    }

    /// <summary>
    /// sens is added to the tool index. A result past either end is set back and returns without
    /// SwitchTool; from tool 4 with sens 1, the index becomes 5, is reset to 4, and the panel
    /// stays.
    /// </summary>
    public void OnClickSelectTool(int sens)
    {
        selectTool += sens;
        if (selectTool < 0)
        {
            selectTool = 0;
            return;
        }
        else if (selectTool > 4)
        {
            selectTool=4;
            return;
        }
        SwitchTool();
        
    }

    void SwitchTool()
    {
        // On every switch, all panels are hidden and the canvas is saved with SaveTexture(false).
        // Only then are the chosen tool's panel, arrows, title and brush mode set.
        Config.MyGarage.audioClic.Play();
        toolPaint.SetActive(false);
        toolDecal.SetActive(false);
        toolRender.SetActive(false);
        toolRepaint.SetActive(false);
        toolTexture.SetActive(false);
        ColorPicker.SetActive(false);
        myTexturePainter.SaveTexture(false);
        flecheLeft.SetActive(false);
        flecheRight.SetActive(false);

        // Tool 0 hides the left arrow and tool 4 hides the right one, so the arrows cannot step
        // past either end.
        switch (selectTool)
        {
            case 0:
                flecheRight.SetActive(true);
                toolTexture.SetActive(true);
                txtSelectTool.text = "纹理";
                myTexturePainter.SetBrushMode(Painter_BrushMode.TEXTURE);
                break;

            case 1: // paint
                flecheRight.SetActive(true);
                flecheLeft.SetActive(true);
                ColorPicker.SetActive(true);
                toolPaint.SetActive(true);
                txtSelectTool.text = "喷漆";
                myTexturePainter.SetBrushMode(Painter_BrushMode.PAINT);
                break;

            case 2: //decal
                flecheRight.SetActive(true);
                flecheLeft.SetActive(true);
                toolDecal.SetActive(true);
                txtSelectTool.text = "贴纸";
                myTexturePainter.SetBrushMode(Painter_BrushMode.DECAL);
                // The first decal is selected one frame later by the coroutine, started by name,
                // after the decal panel has been activated.
                StartCoroutine("SetCursorPos");
                break;

            case 3: //renderer
                flecheRight.SetActive(true);
                flecheLeft.SetActive(true);
                toolRender.SetActive(true);
                txtSelectTool.text = "效果";
                myTexturePainter.SetBrushMode(Painter_BrushMode.RENDER);
                break;

            case 4: // repaint
                flecheLeft.SetActive(true);
                ColorPicker.SetActive(true);
                toolRepaint.SetActive(true);
                txtSelectTool.text = "重新喷漆";
                myTexturePainter.SetBrushMode(Painter_BrushMode.REPAINT);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// One color is shared: both the paint and repaint swatches show it, and the painter uses it.
    /// </summary>
    public void SetColorPick(Color c)
    {
        BrushColor.color = c;
        RepaintColor.color = c;
        myTexturePainter.SetBrushColor(c);

    }

    public void OnBrushSizeChanged()
    {
        myTexturePainter.SetBrushSize(BrushSize.value);
    }

    public void OnDecalRotationChanged()
    {
        myTexturePainter.SetDecalRotation(DecalRotation.value);
    }

    public void OnDecalSizeChanged()
    {
        myTexturePainter.SetDecalSize(DecalSize.value);
    }

    /// <summary>
    /// id must be a valid index into both allRectDecal and allDecals; the selection frame moves
    /// onto that decal's button.
    /// </summary>
    public void SetCurrentDecal(int id)
    {
        SelectSprite.position = allRectDecal[id].position;
        myTexturePainter.SetDecalSprite(allDecals[id]);
    }



    IEnumerator SetCursorPos()
    {
        // Waits one frame before selecting decal 0.
        yield return 0;
        SetCurrentDecal(0);
    }

    /// <summary>
    /// effect indexes textureEffects and is set as the body material's _Cube texture, then stored
    /// under car{ID}-render.
    /// </summary>
    public void OnCickRenderMaterial(int effect)
    {
        infoCar.BodyTexture.SetTexture("_Cube", Config.MyGarage.textureEffects[effect]);
        PlayerPrefs.SetInt("car" + infoCar.ID + "-render", effect);
        PlayerPrefs.Save();
    }
    
    /// <summary>
    /// The choice must be saved before ResetTexture, which reads it back from PlayerPrefs to pick
    /// the base texture.
    /// </summary>
    public void OnClickMainTexture(int txt)
    {
        PlayerPrefs.SetInt("car" + infoCar.ID + "-texture", txt);
        PlayerPrefs.Save();
        ResetTexture();
    }

    /// <summary>
    /// Only exact text matches are replaced, and other labels keep their text. This overload skips
    /// Text components on inactive objects.
    /// </summary>
    void SetText(Transform tf)
    {
        foreach (Text txt in tf.GetComponentsInChildren<Text>())
        {
            if (dict.ContainsKey(txt.text))
            {
                txt.text = dict[txt.text];
            }
        }
    }
}
