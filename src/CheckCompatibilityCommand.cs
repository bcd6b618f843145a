/*
 * On execution, compares system and video memory against the minimums unless an earlier failed
 * check was recorded in PlayerPrefs. If memory falls short, it switches to a 640x480 window and,
 * two Update calls later, shows a Windows Forms Yes/No warning. Holding Shift, Ctrl or Alt does
 * the same with a shorter prompt. Yes selects the lowest quality level and the first listed
 * resolution, and No restores the saved fullscreen resolution. The command finishes once the
 * dialog is answered, or at once when no dialog is needed.
 */
using UnityEngine;
using System.Windows.Forms;
using Screen = UnityEngine.Screen;

public class CheckCompatibilityCommand : Command
{
	public int minSystemMemory;
	public int minVideoMemory;
	
	public IntGameFlag resolutionGameFlag;
	
	/// <summary>
	/// Resolution captured just before the drop to 640x480; it is restored in fullscreen if the
	/// player answers No.
	/// </summary>
	Resolution resolution;
	
	/// <summary>
	/// Update calls left before the warning dialog appears, with zero meaning none is pending;
	/// showCompatibilityMode counts the same way for the shorter prompt.
	/// </summary>
	int showSpecsWarning = 0;
	
	int showCompatibilityMode = 0;
	
	void OnEnable()
	{
		showSpecsWarning = 0;
		showCompatibilityMode = 0;
	}
	
	void Update(){
		
		// The two-call countdown lets the 640x480 window, which Unity applies at the end of the
		// frame, take effect before the modal dialog blocks.
		if (showSpecsWarning > 0){
			showSpecsWarning--;
			if (showSpecsWarning == 0){
				
				DialogResult result =  MessageBox.Show("The game needs at least " + minSystemMemory + " MB of system memory and " + minVideoMemory + " MB of video memory to run properly!\n\nBut your system has only " + SystemInfo.systemMemorySize + " MB system memory and " + SystemInfo.graphicsMemorySize + " MB video memory.\n\nUsing it however could cause a crash!\n\nTo ensure best compatibility,"
				                                       +" it is advised to use the minimum video and quality settings. You can always adjust these in the main menu .\nIf the game doesn't start after upgrading your quality settings, you always have the option of going to minimum settings by holding 'Shift' while starting the game (Compatibility mode).\n\nDo you want to use the minimum video and quality settings now? (Compatibility mode)", "Minimum System requirements not met!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		
				if (result == DialogResult.Yes){
					
					UseCompatibilityMode();
					
				}else{
					Screen.SetResolution(resolution.width,resolution.height,true);
				}
				
				// The command finishes here, after the answer, because Execute returned without
				// finishing.
				Finish(true);
				return;
			}
		}
		
		if (showCompatibilityMode > 0){
			showCompatibilityMode--;
			if (showCompatibilityMode == 0){
				
				DialogResult result =  MessageBox.Show("Do you want to use the minimum video and quality settings now?", "Compatibility mode", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
		
				if (result == DialogResult.Yes){
					
					UseCompatibilityMode();
					
				}else{
					Screen.SetResolution(resolution.width,resolution.height,true);
				}
				
				Finish(true);
				return;
			}
		}
	}
	
	
	private void UseCompatibilityMode(){
		Debug.LogWarning("Switching to Compatibility Mode... (worst quality, worst available resolution)");
		
		QualitySettings.SetQualityLevel(0, true);
		
		// Takes the first listed resolution; the loop stores the last index of the same size, e.g.
		// val 1 if entries 0 and 1 are both 640x480.
		Resolution res = Screen.resolutions[0];
		
		Screen.SetResolution(res.width,res.height,true);
		if (resolutionGameFlag){
			int  val = 0;
			
			//Find minimal resolution
			for (int i = 0; i < Screen.resolutions.Length;i++){
				if (Screen.resolutions[i].width == res.width && Screen.resolutions[i].height == res.height){
					val = i;
				}
			}
			
			resolutionGameFlag.value = val;
			resolutionGameFlag.Save();
			
		}
	}
	
	
	protected override void Execute(Context context)
	{			
		int checked_ = PlayerPrefs.GetInt("SystemRequirements_Checked",0);
		
		
		
		if (checked_ == 0){
			if (SystemInfo.systemMemorySize < minSystemMemory || SystemInfo.graphicsMemorySize < minVideoMemory){
			
			
				// The flag is set only when the check fails, so a machine that meets the minimums
				// is checked again each time.
				PlayerPrefs.SetInt("SystemRequirements_Checked",1);
				PlayerPrefs.Save();
			
			
				//Display warning
				resolution = Screen.currentResolution;		
				Screen.SetResolution(640,480,false);
				
				showSpecsWarning = 2;
				
				return;
			
			}
		}
		
		// Holding Shift, Ctrl or Alt at this moment offers compatibility mode even when the memory
		// check passed.
		if ((System.Windows.Forms.Control.ModifierKeys & Keys.Shift) != Keys.None ||  (System.Windows.Forms.Control.ModifierKeys & Keys.Control) != Keys.None || (System.Windows.Forms.Control.ModifierKeys & Keys.Alt)  != Keys.None ){
			
			//Switch to Compatibility mode
			resolution = Screen.currentResolution;		
			Screen.SetResolution(640,480,false);
				
				
			showCompatibilityMode = 2;
			
			return;
		}
		
		Finish(true);
	}
		
}
