// Stand-in for Google Play Games saved games (cloud save API): each saved game is a file named after it in a folder on
// this machine (env GPGS_SAVE_DIR, else <persistentDataPath>/gpgs_saves). Open gives an open snapshot; commit writes the
// bytes and closes it (open again to write or read again); read returns the file's bytes, empty for a new save.
using System;
using System.IO;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
		InternalError,
		BadInputError,
	}

	public enum ConflictResolutionStrategy
	{
		UseOriginal,
	}

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
		string Filename { get; }
	}

	// The description only shows in the service's own saved-games screen, which is not here.
	public struct SavedGameMetadataUpdate
	{
		public struct Builder
		{
			public Builder WithUpdatedDescription(string description)
			{
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
	}

	class FileSavedGame : ISavedGameMetadata
	{
		public bool IsOpen { get; set; }
		public string Filename { get; set; }
	}

	class FileSavedGameClient : ISavedGameClient
	{
		static string folder()
		{
			var dir = Environment.GetEnvironmentVariable("GPGS_SAVE_DIR");
			if (string.IsNullOrEmpty(dir))
			{
				dir = Path.Combine(Application.persistentDataPath, "gpgs_saves");
			}
			Directory.CreateDirectory(dir);
			return dir;
		}

		static string path(ISavedGameMetadata game)
		{
			return Path.Combine(folder(), game.Filename);
		}

		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			var game = new FileSavedGame();
			game.Filename = filename;
			game.IsOpen = true;
			callback(SavedGameRequestStatus.Success, game);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			var game = metadata as FileSavedGame;
			if (game == null || !game.IsOpen || updatedBinaryData == null)
			{
				callback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			game.IsOpen = false;
			var result = new FileSavedGame();
			result.Filename = game.Filename;
			try
			{
				File.WriteAllBytes(path(game), updatedBinaryData);
			}
			catch (Exception e)
			{
				Debug.LogError("GPGS: cannot write " + game.Filename + ": " + e.Message);
				callback(SavedGameRequestStatus.InternalError, null);
				return;
			}
			callback(SavedGameRequestStatus.Success, result);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			if (metadata == null || !metadata.IsOpen)
			{
				completedCallback(SavedGameRequestStatus.BadInputError, null);
				return;
			}
			var file = path(metadata);
			byte[] data;
			try
			{
				data = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
			}
			catch (Exception e)
			{
				Debug.LogError("GPGS: cannot read " + metadata.Filename + ": " + e.Message);
				completedCallback(SavedGameRequestStatus.InternalError, null);
				return;
			}
			completedCallback(SavedGameRequestStatus.Success, data);
		}
	}
}
