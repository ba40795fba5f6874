/*
 * Appends a timestamped line per call to a daily text file in the executing assembly's folder,
 * catching every exception so logging never reaches the caller.
 */
using System;
using System.IO;
using System.Reflection;

public class clsFHL_Log
{
	public static void Log(string msj)
	{
		try
		{
			string directoryName = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
			if (!Directory.Exists(directoryName)) { Directory.CreateDirectory(directoryName); }

			// Month and day are not zero-padded: 5 March 2024 gives log_2024_3_5.txt.
			directoryName = Path.Combine(directoryName, "log_" + DateTime.Today.Year.ToString() + "_" + DateTime.Today.Month.ToString() + "_" + DateTime.Today.Day.ToString() + ".txt");
			StreamWriter sr = new StreamWriter(directoryName, true);
			sr.WriteLine(">" + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + " | " + msj);
			sr.Close();
		}
		catch (IOException e) { string s = e.Message; }
		catch (ArgumentException e) { string s = e.Message; }
		catch (Exception e) { string s = e.Message; }
	}
}
