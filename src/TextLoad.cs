/*
 * Reads Resources/Text/filename into one flat ArrayList. Each non-empty line is split on commas;
 * integer cells are added as ints, and other cells as strings with '|' turned into line breaks.
 * Cells starting with '/' are dropped. LoadWide returns the cell count of the last non-empty line,
 * dropped cells included.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class TextLoad : MonoBehaviour {

	TextAsset assetMessage;
	int wide;

	//改行処理
	string StringSplit(string line){
		// Replaces each '|' with a newline, so "a|b|c" becomes three lines.
		string output = string.Empty;
		string input = line;
		int count;

		do{
			count = input.IndexOf("|");
			if(count == -1){
				output += input;
			}else{
				output = output + input.Substring(0,count) + "\n";
				input = input.Substring(count+1);
			}
		}while(count != -1);

		return output;
	}

	public ArrayList Load(string filename){
	
		ArrayList data_1 = new ArrayList();
		
		assetMessage = (TextAsset)Instantiate (Resources.Load("Text/"+filename));
		
		StringReader sr = new StringReader (assetMessage.text);
		
		for (string line; (line = sr.ReadLine ()) != null;) {
			// Empty lines add nothing and leave wide unchanged.
			if(line != string.Empty){
			
			string[] Loades = line.Split(',');
			wide = Loades.Length;
			for(int i=0; i<Loades.Length; i++){		
				int a;
				if(int.TryParse(Loades[i], out a)){
					data_1.Add(int.Parse(Loades[i]));
				}else if(!Loades[i].StartsWith("/")){
					data_1.Add(StringSplit(Loades[i]));
				}
			}
			
			}
		}
	
		return data_1;
	
	}

	public int LoadWide(){
	return wide;
	}
}
