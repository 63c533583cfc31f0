/*
 * Keeps player, menu and option data on a static instance and writes each group with
 * BinaryFormatter. Player and menu saves flip their version between 1 and 2 and write to the file
 * with that number. SaveSystemData records both versions in two identical SystemData copies.
 * LoadData reads SystemData first, uses its versions to pick the menu and player files, and falls
 * back to the other file or to defaults. Every read passes through SaveDataBinder, which rejects
 * unlisted types.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Save : MonoBehaviour {

	public static Save data;

	//プレイヤー
	public int money;
	public int star;
	public int start_demo;

	//スキル
	public int skill_id;
	public int skill_counter;
	public int video_rate;

	//データ受けわたし
	int menu_top_num;

	//Time
	public int play_days;
	public int play_last_day;

	//Options
	public int sound_on;
	public int mousou_on;

	//Data Version 追加の場合あらか等に追加してください
	public int PlayerDataVer;
	public int MenuDataVer;
	public int SkillDataVer;

	//Menu Data
	public ArrayList menu_top = new ArrayList();

	/// <summary>
	/// menu_top is menu_save_num rows of menu_top_wide ints, and row r starts at index
	/// r*menu_top_wide.
	/// </summary>
	public int menu_top_wide = 2;

	int menu_save_num = 400;

	void Awake() {
        if (data == null) {
            data = this;
        }
	}

	//Data Setup
	public void SetDataMax(int menu_t_n_max){
		menu_top_num = menu_t_n_max;
	}

	public void ResetData(){
		// Deletes every save file but leaves the values held in memory unchanged.
		FileDelete("SystemData1.dat");
		FileDelete("SystemData2.dat");
		FileDelete("PlayerData1.dat");
		FileDelete("PlayerData2.dat");
		FileDelete("MenuData1.dat");
		FileDelete("MenuData2.dat");
	}

	void FileDelete(string name){
		if(File.Exists(Application.persistentDataPath + name))
		File.Delete(Application.persistentDataPath + name);			
	}

	//Menu Data
	public void ResetMenuData(){
		MenuDataVer = 1;
		menu_top = new ArrayList();
		// Creates 800 zeros, then sets the first value of rows 10, 21, 200, 300 and 301.
		for(int i=0; i<menu_save_num*menu_top_wide; i++){			
		menu_top.Add(0);
		}

		menu_top[10*menu_top_wide] = 2;
		menu_top[21*menu_top_wide] = 1;

		menu_top[300*menu_top_wide] = 1;
		menu_top[301*menu_top_wide] = 1;

		menu_top[200*menu_top_wide] = 1;
	}

	public void DefultMenuData(){
		
	}

	public void SaveMenuData(){
		// Alternating files leaves the previous save intact. The new file is only the one LoadData
		// picks after SaveSystemData has recorded the new version.
		MenuDataVer = (MenuDataVer == 1? 2: 1);
		FileSave(menu_top, "MenuData"+ MenuDataVer.ToString() +".dat");
	}	

	//Player Data
	public void ResetPlayerData(){
		PlayerDataVer = 1;
		money = 500;
		star = 0;
		start_demo = 0;

		play_days = 0;
		play_last_day = Time.data.DayTime();
	}

	public void DefultPlayerData(){
		// The skill fields are not in PlayerData, so LoadData sets them back to these values after
		// every load.
		skill_id = 0;
		skill_counter = 1;
		video_rate = 10;
	}

	public void SavePlayerData(){

		PlayerData plydata = new PlayerData();
		plydata.money = money;
		plydata.star = star;
		plydata.start_demo = start_demo;
		plydata.play_days = play_days;
		plydata.play_last_day = play_last_day;

		PlayerDataVer = (PlayerDataVer == 1? 2: 1);
		FileSave(plydata, "PlayerData"+ PlayerDataVer.ToString() +".dat");
	}
	
	//SystemData
	public void ResetSystemData(){
		sound_on = 1;
		mousou_on = 0;
	}

	public void SaveSystemData(){
		SystemData SysData = new SystemData();
		SysData.sound_on = sound_on;
		SysData.mousou_on = mousou_on;
		SysData.PlayerDataVer = PlayerDataVer;	
		SysData.MenuDataVer = MenuDataVer;		
		
		// Both copies get the same content; LoadData reads copy 2 only when copy 1 is missing.
		FileSave(SysData, "SystemData1.dat");
		FileSave(SysData, "SystemData2.dat");
	}

	void FileSave(object data, string name){
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(Application.persistentDataPath + name);
		bf.Serialize(file, data);
		file.Close();
	}

	/// <summary>
	/// path is put before each file name, in the same way FileSave prefixes
	/// Application.persistentDataPath.
	/// </summary>
	public void LoadData(string path){

		BinaryFormatter bf;

		//読み込みはSystemDataから
		if(File.Exists(path+"SystemData1.dat")){
			// A SaveDataBinder goes on every formatter before Deserialize, so each read is
			// type-checked.
			bf = new BinaryFormatter{ Binder = new SaveDataBinder() };
			using FileStream file = File.Open(path+"SystemData1.dat", FileMode.Open);
			SystemData SysData = (SystemData)bf.Deserialize(file);
			file.Close();
		
			sound_on = SysData.sound_on;
			mousou_on = SysData.mousou_on;
			PlayerDataVer = SysData.PlayerDataVer;
			MenuDataVer = SysData.MenuDataVer;
		}else if(File.Exists(path+"SystemData2.dat")){
			bf = new BinaryFormatter{ Binder = new SaveDataBinder() };
			using FileStream file = File.Open(path+"SystemData2.dat", FileMode.Open);
			SystemData SysData = (SystemData)bf.Deserialize(file);
			file.Close();
		
			sound_on = SysData.sound_on;
			mousou_on = SysData.mousou_on;
			PlayerDataVer = SysData.PlayerDataVer;
			MenuDataVer = SysData.MenuDataVer;
		}else{
			//なかったらリセット
			ResetSystemData();
		}

		//MenuData
		if(File.Exists(path+"MenuData"+ MenuDataVer.ToString() +".dat")){
			bf = new BinaryFormatter{ Binder = new SaveDataBinder() };
			using FileStream file3 = File.Open(path+"MenuData"+ MenuDataVer.ToString() +".dat", FileMode.Open);
			ArrayList ScoreDatas = (ArrayList)bf.Deserialize(file3);
			file3.Close();
			menu_top = ScoreDatas;
		}else if(File.Exists(path+"MenuData1.dat")){
			// The version is set to the file actually read, so the next SaveMenuData writes the
			// other file.
			MenuDataVer = 1;
			bf = new BinaryFormatter{ Binder = new SaveDataBinder() };
			using FileStream file3 = File.Open(path+"MenuData1.dat", FileMode.Open);
			ArrayList ScoreDatas = (ArrayList)bf.Deserialize(file3);
			file3.Close();
			menu_top = ScoreDatas;
		}else if(File.Exists(path+"MenuData2.dat")){
			MenuDataVer = 2;
			bf = new BinaryFormatter{ Binder = new SaveDataBinder() };
			using FileStream file3 = File.Open(path+"MenuData2.dat", FileMode.Open);
			ArrayList ScoreDatas = (ArrayList)bf.Deserialize(file3);
			file3.Close();
			menu_top = ScoreDatas;
		}else{
			ResetMenuData();
		}

		//PlayerData
		if(File.Exists(path+"PlayerData"+ PlayerDataVer.ToString() +".dat")){
			bf = new BinaryFormatter{ Binder = new SaveDataBinder() };
			using FileStream file = File.Open(path+"PlayerData"+ PlayerDataVer.ToString() +".dat", FileMode.Open);
			PlayerData plydata = (PlayerData)bf.Deserialize(file);
			file.Close();

			// A negative stored amount loads as its absolute value, so -300 becomes 300.
			money = (plydata.money < 0? plydata.money*-1:plydata.money);
			star = plydata.star;
			start_demo = plydata.start_demo;
			play_days = plydata.play_days;
			play_last_day = plydata.play_last_day;
			DefultPlayerData();
		}else if(File.Exists(path+"PlayerData1.dat")){
			PlayerDataVer = 1;
			bf = new BinaryFormatter{ Binder = new SaveDataBinder() };
			using FileStream file = File.Open(path+"PlayerData1.dat", FileMode.Open);
			PlayerData plydata = (PlayerData)bf.Deserialize(file);
			file.Close();

			money = (plydata.money < 0? plydata.money*-1:plydata.money);
			star = plydata.star;
			start_demo = plydata.start_demo;
			play_days = plydata.play_days;
			play_last_day = plydata.play_last_day;
			DefultPlayerData();
		}else if(File.Exists(path+"PlayerData2.dat")){
			PlayerDataVer = 2;
			bf = new BinaryFormatter{ Binder = new SaveDataBinder() };
			using FileStream file = File.Open(path+"PlayerData2.dat", FileMode.Open);
			PlayerData plydata = (PlayerData)bf.Deserialize(file);
			file.Close();

			money = (plydata.money < 0? plydata.money*-1:plydata.money);
			star = plydata.star;
			start_demo = plydata.start_demo;
			play_days = plydata.play_days;
			play_last_day = plydata.play_last_day;
			DefultPlayerData();
		}else{
			ResetPlayerData();
			DefultPlayerData();
		}

	}
}

/// <summary>
/// BindToType runs for each type name in the stream. Names outside allowed_types throw
/// SerializationException, which LoadData does not catch. Returning null lets BinaryFormatter
/// resolve allowed names in its usual way.
/// </summary>
class SaveDataBinder : SerializationBinder {
	static readonly string[] allowed_types = {
		"SystemData",
		"PlayerData",
		"MenuData",
		"System.Collections.ArrayList",
		"System.Object[]",
		"System.Int32"
	};

	public override System.Type BindToType(string assemblyName, string typeName){
		if(System.Array.IndexOf(allowed_types, typeName) < 0)
		throw new SerializationException("Unexpected type in save data: " + typeName);
		return null;
	}
}

[System.Serializable]
class MenuData{
	int frag;
	public MenuData (int input){
		frag = input;
	}
}

/// <summary>
/// BinaryFormatter stores these fields by name, so renaming or removing one can stop existing files
/// from loading.
/// </summary>
[System.Serializable]
class PlayerData{
		public int money;
		public int star;
		public int start_demo;
		public int play_days;
		public int play_last_day;
}

/// <summary>
/// Holds the two version numbers that tell LoadData which menu and player file to read.
/// </summary>
[System.Serializable]
class SystemData{
		public int sound_on;
		public int mousou_on;
		public int PlayerDataVer;
		public int MenuDataVer;
}
