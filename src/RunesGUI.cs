using System;
using System.Collections.Generic;
using Shared;
using UnityEngine;
using UnityEngine.UI;

public class RunesGUI : Gui
{
    public Text title;
    public Text claim_text;
    public Image character_icon;

    public GameObject claim_btn;

    public bool b_ready;

    public Dictionary<int, Runes> runes = new Dictionary<int, Runes>();

    public Image[] structures_icon = new Image[3];
    public Text[] structures_descrip = new Text[3];
    public GameObject[] structures_slots = new GameObject[3];
    public GameObject[] checks = new GameObject[3];

    public void show()
    {
        base.show();

        b_ready = false;

        title.text = Language.Get("runes_place","General").ToUpper();
        claim_text.text = Language.Get("claim", "General").ToUpper();
        claim_btn.SetActive(false);

        character_icon.color = new Color(0,0,0,1);

        Runes current_rune = runes[MainActivity.getInstance().scenario_manager.current_cell];
        character_icon.sprite = MainActivity.getInstance().Main_GUI.completeANK_sprites[current_rune.ANK_id];

        int cnt = 0;

        for (int i = 0; i < 3; i++)
        {
            if (i < current_rune.structures.Count)
            {
                structures_icon[i].sprite = MainActivity.getInstance().Main_GUI.getStructureIcon(current_rune.structures[i].key);
                structures_descrip[i].text = Language.Get("build_" + current_rune.structures[i].key.ToLower(), "Actions");

                structures_slots[i].SetActive(true);

                if (current_rune.structures[i].key == "FIELD")
                {
                    if (MainActivity.getInstance().scenario_manager.getNumFields() >= current_rune.structures[i].number)
                    {
                        checks[i].SetActive(true);
                        cnt++;
                    }
                    else
                    {
                        checks[i].SetActive(false);
                    }
                }
                else
                {
                    if (MainActivity.getInstance().scenario_manager.getNumStructures((Params.Structure)Enum.Parse(typeof(Params.Structure), current_rune.structures[i].key)) >= current_rune.structures[i].number)
                    {
                        checks[i].SetActive(true);
                        cnt++;
                    }
                    else
                    {
                        checks[i].SetActive(false);
                    }
                }
            }
            else
            {
                structures_slots[i].SetActive(false);
            }

            if (cnt >= current_rune.structures.Count)
            {
                character_icon.color = new Color(1, 1, 1, 1);
                character_icon.transform.GetChild(0).gameObject.SetActive(false);
                claim_btn.SetActive(true);

                b_ready = true;
            }
        }
    }

    public void hide()
    {
        base.hide();

        if (AppPlayerPrefs.getValue("first_runes_found", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
        {
            MainActivity.getInstance().TypeTextMessage(Language.Get("first_runes1", "Mun_dialog"), 6, 0);
            MainActivity.getInstance().TypeTextMessage(Language.Get("first_runes2", "Mun_dialog"), 5, 0);
            MainActivity.getInstance().TypeTextMessage(Language.Get("first_runes3", "Mun_dialog"), 5, 0);
            MainActivity.getInstance().TypeTextMessage(Language.Get("first_runes4", "Mun_dialog"), 1, 0);

            AppPlayerPrefs.recordValue("first_runes_found", "1", AppPlayerPrefs.PARAM_TYPE.INT);
        }
        else
        {
            if (b_ready)
                MainActivity.getInstance().TypeTextMessage(Language.Get("runes_claim", "Mun_dialog"), 5, 0);
            else MainActivity.getInstance().TypeTextMessage(Language.Get("runes_descrip", "Mun_dialog"), 5, 0);
        }

    }

    // Use this for initialization
    void Awake()
    {
        List<Mat> aux = new List<Mat>();

        aux.Add(new Mat("CAMPFIRE", 1));
        aux.Add(new Mat("WELL", 1));

        Runes aux_rune = new Runes (1,3,aux);
        runes.Add(1, aux_rune);

        aux = new List<Mat> ();
        aux.Add(new Mat("TABLE", 1));
        aux.Add(new Mat("CAMPFIRE", 1));

        aux_rune = new Runes(19, 4, aux);
        runes.Add(19, aux_rune);


        aux = new List<Mat>();
        aux.Add(new Mat("WELL", 1));
        aux.Add(new Mat("CAMPFIRE", 1));
        aux.Add(new Mat("FIELD", 4));
        aux_rune = new Runes(42, 10, aux);
        runes.Add(42, aux_rune);


        aux = new List<Mat>();
        aux.Add(new Mat("KITCHEN", 1));
        aux.Add(new Mat("WOOD_STAIRS", 1));
        aux.Add(new Mat("WOOD_BRIDGE", 1));
        aux_rune = new Runes(64, 2, aux);
        runes.Add(64, aux_rune);


        aux = new List<Mat>();
        aux.Add(new Mat("WELL", 1));
        aux.Add(new Mat("FENCE", 5));
        aux.Add(new Mat("FIELD", 4));
        aux_rune = new Runes(84, 11, aux);
        runes.Add(84, aux_rune);


        aux = new List<Mat>();
        aux.Add(new Mat("WELL", 1));
        aux.Add(new Mat("KITCHEN", 1));
        aux.Add(new Mat("WOOD_STAIRS", 1));
        aux_rune = new Runes(105, 5, aux);
        runes.Add(105, aux_rune);

        aux = new List<Mat>();
        aux.Add(new Mat("CAMPFIRE", 1));
        aux.Add(new Mat("STONE_BRIDGE", 1));
        aux.Add(new Mat("STONE_STAIRS", 1));
        aux_rune = new Runes(121, 8, aux);
        runes.Add(121, aux_rune);


        base.hide();
    }

    void Start()
    {

    }

    public void ClaimAction ()
    {
        int n_claimed_runes = int.Parse(AppPlayerPrefs.getValue("n_claimed_runes", AppPlayerPrefs.PARAM_TYPE.INT));
        AppPlayerPrefs.recordValue("n_claimed_runes", (n_claimed_runes + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

        AppPlayerPrefs.recordValue( "runes_"+ MainActivity.getInstance().scenario_manager.current_cell + "_type", "1", AppPlayerPrefs.PARAM_TYPE.INT);
        MainActivity.getInstance().ClaimRunes();

        Params.increaseExpPercent(0.3f);
        base.hide();
    }


}
