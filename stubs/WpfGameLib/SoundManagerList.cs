// Stands in for the author's WpfGameLib library, which is not available: plays the game's sound
// files by the names they were registered under.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;

namespace WpfGameLib {
	public class SoundPair {
		public string AccessName { get; set; }
		public string FileName { get; set; }

		public SoundPair(string aAccessName, string aFileName) {
			AccessName = aAccessName;
			FileName = aFileName;
		}
	}

	public class SoundManagerList {
		private Dictionary<string, MediaPlayer> mPlayers = new Dictionary<string, MediaPlayer>();

		/// <summary>
		/// Opens a player for each file, relative to the program's folder. Each file that cannot
		/// be found gives one error line; false when any failed.
		/// </summary>
		public bool AddSoundPlayerList(List<SoundPair> aPairs, out List<string> aErrors) {
			aErrors = new List<string>();
			foreach (SoundPair pair in aPairs) {
				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pair.FileName);
				if (!File.Exists(path)) {
					aErrors.Add("Sound file '" + pair.FileName + "' for '" + pair.AccessName + "' not found");
					continue;
				}
				MediaPlayer player = new MediaPlayer();
				player.Open(new Uri(path, UriKind.Absolute));
				mPlayers[pair.AccessName] = player;
			}
			return aErrors.Count == 0;
		}

		/// <summary>Plays the sound from its start; a name never registered plays nothing.</summary>
		public void StartSound(string aAccessName) {
			MediaPlayer player;
			if (mPlayers.TryGetValue(aAccessName, out player)) {
				player.Stop();
				player.Position = TimeSpan.Zero;
				player.Play();
			}
		}

		public void StopAllSounds() {
			foreach (MediaPlayer player in mPlayers.Values) {
				player.Stop();
			}
		}
	}
}
