/*
 * Counts down the recovery of a power value that refills up to 5, one point per 10 minutes, and
 * carries the countdown across app restarts through PlayerPrefs. Start either builds a fresh
 * countdown with InitTime or subtracts the offline time from the saved minutes and seconds, then
 * schedules CountTime every second. CountTime ticks the remaining time down, derives power from it
 * and shows the time to the next point on a label. OnApplicationQuit writes the quit time and
 * remaining time back while a countdown runs, and the static IsPower marks that state.
 */
using UnityEngine;
public class TimeManage : MonoBehaviour {
	/// <summary>
	/// Set while power is below 5 and cleared when CountTime restores a point; OnApplicationQuit
	/// saves the countdown only while it is set.
	/// </summary>
	static public bool IsPower = false;

	private int _TotalSeconds=0;

	private int _LeaveSeconds=0;

	private int _TotalMinute=0;

	private int _LeaveMinute=0;

	private int _TotalHour=0;
	private int _LeaveHout=0;

    void Start()
    {
		// The default "1" means no quit time was saved, so the countdown starts fresh from the
		// current power.
		if (PlayerPrefs.GetString("Time", "1") == "1")
        {
			InitTime();
		}
        else
        {
			Debug.Log(PlayerPrefs.GetString("Time", "1"));
			if (PlayerPrefs.GetString("Time", "1") != "1") {
				//计算离线的时间
				System.DateTime OldTime=System.DateTime.Parse(PlayerPrefs.GetString("Time"));

				// Each branch below compares the day, hour and minute components of this span
				// separately.
				System.TimeSpan Time=System.DateTime.Now.Subtract(OldTime);
				Debug.Log("Day ="+ Time.Days+"Hour="+Time.Hours+"Min="+Time.Minutes+"s="+Time.Seconds);

				// A full countdown from zero power is 50 minutes, so a day, an hour or over 50
				// minutes away fills power and drops the saved countdown.
				if(Time.Days>0){
					GameData._Power=5;
					ClassTools.UpdatePersonStare("Power",GameData._Power.ToString());
					PlayerPrefs.DeleteKey("Time");
	                PlayerPrefs.DeleteKey("LeaveMinute");
	                PlayerPrefs.DeleteKey("LeaveSeconds");
				}else if(Time.Hours>0){
					GameData._Power=5;
					ClassTools.UpdatePersonStare("Power",GameData._Power.ToString());
					PlayerPrefs.DeleteKey("Time");
					PlayerPrefs.DeleteKey("LeaveMinute");
					PlayerPrefs.DeleteKey("LeaveSeconds");
				}else if(Time.Minutes>50){
					GameData._Power=5;
					ClassTools.UpdatePersonStare("Power",GameData._Power.ToString());
					PlayerPrefs.DeleteKey("Time");
					PlayerPrefs.DeleteKey("LeaveMinute");
					PlayerPrefs.DeleteKey("LeaveSeconds");
				}else if(Time.Minutes<50){

					// Borrows a minute when the seconds would not stay positive. Example: saved
					// 3:10 with 1m20s offline gives 10-20<=0, so seconds become 60+10-20=50 and
					// minutes 3-1-1=1, leaving 1:50. If the borrow makes minutes negative, the
					// countdown is over and power is filled.
					if(PlayerPrefs.GetInt("LeaveSeconds", 0)-Time.Seconds<=0){
						if(PlayerPrefs.GetInt("LeaveMinute", 0)-Time.Minutes-1>=0){
	                        _LeaveSeconds=(60+PlayerPrefs.GetInt("LeaveSeconds", 0) - Time.Seconds);
	                        _LeaveMinute = PlayerPrefs.GetInt("LeaveMinute", 0) - Time.Minutes-1;


						}else{
							GameData._Power=5;
							PlayerPrefs.DeleteKey("Time");
							PlayerPrefs.DeleteKey("LeaveMinute");
							PlayerPrefs.DeleteKey("LeaveSeconds");
							ClassTools.UpdatePersonStare("Power",GameData._Power.ToString());
						}

					}else{
						// No borrow is needed here: saved 3:40 minus 1m20s leaves 2:20. Power is
						// not recomputed here; the first CountTime tick derives it from the
						// restored minutes.
						if(
							PlayerPrefs.GetInt("LeaveMinute", 0)-Time.Minutes>=0){
							_LeaveMinute = PlayerPrefs.GetInt("LeaveMinute", 0) - Time.Minutes;
							_LeaveSeconds = PlayerPrefs.GetInt("LeaveSeconds", 0) - Time.Seconds;
						}else{
							GameData._Power=5;
							PlayerPrefs.DeleteKey("Time");
							PlayerPrefs.DeleteKey("LeaveMinute");
							PlayerPrefs.DeleteKey("LeaveSeconds");
							ClassTools.UpdatePersonStare("Power",GameData._Power.ToString());
						}

					}
					
				}






			}
		}
		MainUIManage.mInstance.InitUI();
		// CountTime first runs one second after start, then once a second.
		InvokeRepeating ("CountTime",1,1);
   
    }
    void Update()
    {
        
     
    }

	//初始化时间
	public void InitTime()
	{
       
		_TotalSeconds = 0;

		Debug.Log (GameData._Power);
		// Ten minutes per missing point: power 3 gives a 20-minute countdown, and power 5 gives
		// none.
		_TotalMinute =  10*(5-GameData._Power);
		_TotalHour = 0;

		_LeaveSeconds = _TotalSeconds;
	    

		_LeaveMinute = _TotalMinute;

		_LeaveHout = _TotalHour;
	}


	//计时方法
	public void CountTime()
	{
		if (GameData._Power<5) {
            IsPower = true;
			// Seconds borrow from minutes and minutes from hours; when all three reach zero, one
			// point is restored and the saved countdown is dropped.
			if (_LeaveSeconds <= 0) {
				if (_LeaveMinute <= 0) {
					if (_LeaveHout<= 0) {

						Debug.Log("恢复体力.");
						GameData._Power++;
						PlayerPrefs.DeleteKey("Time");
						PlayerPrefs.DeleteKey("LeaveMinute");
						PlayerPrefs.DeleteKey("LeaveSeconds");
                        ClassTools.UpdatePersonStare("Power",GameData._Power.ToString());
                        IsPower = false;
					} else {
						_LeaveHout--;
						_LeaveMinute = 59;
					}


				} else {
					_LeaveMinute--;
					_LeaveSeconds = 59;
				}


			} else {
				_LeaveSeconds--;
			}

			Debug.Log(FormatStr(_LeaveMinute)+":"+FormatStr(_LeaveSeconds)+"后恢复至5点精力");

            if(IsPower){
                // Power is the tens digit of 50 minus the remaining minutes, the number of
                // finished 10-minute steps. Example: 25 left gives 50-25=25, digit 2, so power
                // becomes 2. While 40 or more minutes remain, the step is skipped.
                int num = 0;
                if (50 - _LeaveMinute>10)
                {
                    for (int i = 0; i < int.Parse((50 - _LeaveMinute).ToString().Substring(0, 1)); i++)
                    {
                        num++;
                    }
                    if(GameData._Power != num)
                    {
                        GameData._Power=num;
                        ClassTools.UpdatePersonStare("Power", GameData._Power.ToString());
                        Debug.Log(GameData._Power);
                        PlayerPrefs.DeleteKey("Time");
                        PlayerPrefs.DeleteKey("LeaveMinute");
                        PlayerPrefs.DeleteKey("LeaveSeconds");
                        MainUIManage.mInstance.InitUI();
                    }
                }
               
            }
           

			// Only the units digit of the minutes is shown, which is the time left in the current
			// 10-minute step: 25:30 displays as 5:30.
			GameObject.Find("NotPower_Notice_Label").GetComponent<UILabel>().text=(int.Parse(FormatStr (_LeaveMinute))%10)+":"+FormatStr (_LeaveSeconds);


		}

	}

	//数字补位
	public string FormatStr(int _Time)
	{
		// A one-digit value gets a leading zero (7 becomes "07"), a two-digit value is kept as it
		// is, and anything longer gives an empty string.
		string _Str = string.Empty;
		if (_Time.ToString().Length < 2) {
			_Str="0"+_Time;
		} else {
			if(_Time.ToString().Length == 2){
			

				_Str=_Time.ToString();
		
			}
		}

		return _Str;

	}
//退出程序
    void OnApplicationQuit()
    {
            // Start reads these three keys back, parsing the time string with DateTime.Parse.
            if(IsPower)
		    {
			Debug.Log(System.DateTime.Now);
			PlayerPrefs.SetString("Time",System.DateTime.Now.ToString());
			PlayerPrefs.SetInt("LeaveMinute",_LeaveMinute);
			PlayerPrefs.SetInt("LeaveSeconds",_LeaveSeconds);
		}
	}

}
