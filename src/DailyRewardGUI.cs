/*
 * Runs a three-day login streak from dates kept in AppPlayerPrefs and offers one chest a day.
 * show() dims and hides all three day slots, stores today's date on a first run, then calls
 * evaluateDay(). evaluateDay() compares the stored date with today, lights the slots for the
 * streak, raises count_day and stores today again. getReward() picks its item pools from that
 * raised count_day, so it gives the right chest only after evaluateDay() has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyRewardGUI : Gui
{	
	public Text Mund_dialog;
	public Text[] open_chest_text;
	public Text[] days_text;
	public GameObject[] open_chest_btn;
	public Image[] chest;
	public GameObject[] radio_btn;
	public GameObject line1;
	public GameObject line2;
	/// <summary>
	/// Streak length after evaluateDay(): 1, 2, then 3 or more; getReward() chooses the chest from
	/// it.
	/// </summary>
	int count_day;

	/// <summary>
	/// Each chest gives two of one random key from its first pool and one of a random key from its
	/// second pool.
	/// </summary>
	string[] chest1_item_keys1 = new string[]{"BREAD", "WATER_BOTTLE", "SNACK", "TOMATO", "CARROT"};
	string[] chest1_item_keys2 = new string[]{"METAL", "SILVER_STONE", "GOLD_STONE"};
	string[] chest2_item_keys1 = new string[]{"TENT", "BANDAGE", "PAINT", "COAT", "CAULDRON"};
	string[] chest2_item_keys2 = new string[]{"SILVER", "SILVER_KEY", "GOLD", "GEM"};
	string[] chest3_item_keys1 = new string[]{"HEALTH_POTION", "ENERGY_POTION", "LEAFS_POTION", "ADVENTURE_POTION", "GOLDEN_FEATHER"};
	string[] chest3_item_keys2 = new string[]{"GEM", "SILVER", "SILVER_KEY", "GOLD_KEY", "GOLD", "DIAMOND"};

	new public void show()
	{		
		base.show();
		Mund_dialog.text = Language.Get("daily_reward", "General");
		for(int i = 0; i < 3; i++)
		{	
			days_text[i].text = Language.Get("day", "General").ToUpper() + " " + (i+1).ToString();
			open_chest_text[i].text = Language.Get("open", "General").ToUpper();
			open_chest_btn[i].SetActive(false);
			radio_btn[i].SetActive(false);
			chest[i].color = new Color32(75, 75, 75, 255);
		}

		line1.SetActive(false);
		line2.SetActive(false);

		// A stored day of "0" means no date was saved yet; saving today makes the gap zero, so a
		// first run hides the screen.
		if(AppPlayerPrefs.getValue("day_", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
		{
			AppPlayerPrefs.recordValue("year_", DateTime.Today.Year.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("month_", DateTime.Today.Month.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("day_", DateTime.Today.Day.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		}
		evaluateDay();
	}

	new public void hide()
	{
		base.hide();
	}

	void Awake(){
		hide();
	}

	private void setDay1()
	{
		open_chest_btn[0].SetActive(true);
		radio_btn[0].SetActive(true);
		chest[0].color = new Color32(255, 255, 255, 255);		
	}

	private void setDay2()
	{
		// Day 2 also shows day 1's radio button and the line joining them, marking the earlier day
		// as done.
		line1.SetActive(true);
		radio_btn[0].SetActive(true);
		open_chest_btn[1].SetActive(true);
		radio_btn[1].SetActive(true);
		chest[1].color = new Color32(255, 255, 255, 255);
	}

	private void setDay3()
	{
		line1.SetActive(true);
		line2.SetActive(true);
		radio_btn[0].SetActive(true);
		radio_btn[1].SetActive(true);
		open_chest_btn[2].SetActive(true);
		radio_btn[2].SetActive(true);
		chest[2].color = new Color32(255, 255, 255, 255);
	}

	public void evaluateDay()
	{		
		count_day = int.Parse(AppPlayerPrefs.getValue("count_day", AppPlayerPrefs.PARAM_TYPE.INT));

		int year = int.Parse(AppPlayerPrefs.getValue("year_", AppPlayerPrefs.PARAM_TYPE.INT));
		int month = int.Parse(AppPlayerPrefs.getValue("month_", AppPlayerPrefs.PARAM_TYPE.INT));
		int day = int.Parse(AppPlayerPrefs.getValue("day_", AppPlayerPrefs.PARAM_TYPE.INT));

		// With no stored year a fixed earlier date is used, so the gap exceeds one day and the
		// streak restarts at day 1.
		if(year == 0)
		{
			year = 2016;
			month = 9;
			day = 6;
		}

		DateTime last_day = new DateTime(year, month, day);
		// Both dates fall at midnight, so diff.Days counts calendar days: stored 5th and today 6th
		// give 1.
		DateTime current_day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day);
		TimeSpan diff = current_day - last_day;
		int day_add = diff.Days;

		// Trace: count_day 0 lights day 1 and becomes 1; 1 lights day 2 and becomes 2; 2 or more
		// light day 3 and keep rising (3, 4, ...).
		if(day_add == 1)
		{
			if(count_day == 0)
			{
				setDay1();
			}
			if(count_day == 1)
			{
				setDay2();
			}
			if(count_day >= 2)
			{
				setDay3();
			}
			
			count_day++;
			AppPlayerPrefs.recordValue("count_day", count_day.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);

			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert, 0.0f, false, 1);
		}
		else if(day_add > 1)
		{
			// A missed day restarts the streak at 1, the same value the first day of a new streak
			// reaches.
			setDay1();
			count_day = 1;
			AppPlayerPrefs.recordValue("count_day", count_day.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert, 0.0f, false, 1);
		}
		else
		{
			// A gap of zero (already seen today) or a negative gap offers no chest.
			hide();
		}

		// Today is stored on every branch, so a second visit on the same day finds a gap of zero.
		AppPlayerPrefs.recordValue("year_", DateTime.Today.Year.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("month_", DateTime.Today.Month.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("day_", DateTime.Today.Day.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
	}

	public void getReward()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.chest_open, 0.0f, false, 1);

		// count_day 1 gives chest 1, 2 gives chest 2, and every higher value gives chest 3;
		// integer Random.Range excludes its upper bound, so each index stays inside its array.
		if(count_day == 1)
		{
			ItemsActivity.getInstance().addInventoryNumObject(chest1_item_keys1[UnityEngine.Random.Range(0, chest1_item_keys1.Length)], 2, true);
			ItemsActivity.getInstance().addInventoryNumObject(chest1_item_keys2[UnityEngine.Random.Range(0, chest1_item_keys2.Length)], 1, true);
		}
		else if(count_day == 2)
		{
			ItemsActivity.getInstance().addInventoryNumObject(chest2_item_keys1[UnityEngine.Random.Range(0, chest2_item_keys1.Length)], 2, true);
			ItemsActivity.getInstance().addInventoryNumObject(chest2_item_keys2[UnityEngine.Random.Range(0, chest2_item_keys2.Length)], 1, true);
		}
		else
		{
			ItemsActivity.getInstance().addInventoryNumObject(chest3_item_keys1[UnityEngine.Random.Range(0, chest3_item_keys1.Length)], 2, true);
			ItemsActivity.getInstance().addInventoryNumObject(chest3_item_keys2[UnityEngine.Random.Range(0, chest3_item_keys2.Length)], 1, true);
		}
		hide();
	}
}
