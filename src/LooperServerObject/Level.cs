/*
 * A server document for one level, with nested track, spawn point and beat records. Each class
 * maps its fields to snake_case server keys in AddMappings, using getter lambdas. Level also keeps
 * the ID of the curve resource document the level uses.
 */
using KangaObjects;

namespace LooperServerObject
{
	[System.Serializable]
	public class Level : Kanga.ServerObjectDocument
	{
		public string name;
		public string categoryID;
		public string levelType;
		public string clientID;
		public Track[]  tracks;
		public SpawnPoint[] spawnPoints;
		public Beat[] beats;
		public int xpEarned;
		/// <summary>
		/// Read from svg_file_resource_id, the same resource family LooperServer registers as
		/// svgfile_resource.
		/// </summary>
		public string levelResourceID;
        public string music;


		public Level() { }

        // Here you define all the mappings in your Server object.
        // Not all variables in the class have to have mappings, but
        // for this example class it is contiguous. The server uses
        // the meta data defined by these mappings to generate the
        // JSON that is passed back to the API server.
        protected override void AddMappings()
        {
            // Runs the base mappings first, so the document's inherited fields stay mapped
            // alongside these.
            base.AddMappings();

            AddMapping<string>("name", () => name);
			AddMapping<string>("category_id", () => categoryID);
			AddMapping<string>("level_type", () => levelType);
			AddMapping<string>("client_id", () => clientID);
			AddMapping<Track[]>("tracks", () => tracks);
			AddMapping<SpawnPoint[]>("spawn_points", () => spawnPoints);
			AddMapping<Beat[]>("beats", () => beats);
			AddMapping<int>("xp_earned", () => xpEarned);
			AddMapping<string>("svg_file_resource_id", () => levelResourceID);
            AddMapping<string>("music", () => music);
        }

		#region Server Object

		[System.Serializable]
		public class Beat : Kanga.ServerObjectBase
		{
			public int spawnPointIndex;
			public float ghostStartTimer;

			protected override void AddMappings()
			{
				AddMapping<int>("spawn_point_index", () => spawnPointIndex);
				// Maps to the ghost_start_position key, the same key SpawnPoint uses for
				// ghostStartPosition.
				AddMapping<float>("ghost_start_position", () => ghostStartTimer);
			}
		}

		[System.Serializable]
		public class Track : Kanga.ServerObjectBase
		{
			public string objectType;
			public bool isReversed;
			public bool isClosed;
			public float animateTime;

			protected override void AddMappings()
			{
				AddMapping<string>("object_type", () => objectType);
				AddMapping<bool>("is_reversed", () => isReversed);
				// isClosed is read from the is_continuous key.
				AddMapping<bool>("is_continuous", () => isClosed);
				AddMapping<float>("animate_time", () => animateTime);
			}
		}

		[System.Serializable]
		public class SpawnPoint : Kanga.ServerObjectBase
		{
			public string objectType;
			public int trackIndex;
			public bool hasEnemy;
			public float spawnPosition;
			public float ghostStartPosition;

			protected override void AddMappings()
			{
				AddMapping<string>("object_type", () => objectType);
				AddMapping<int>("track_index", () => trackIndex);
				AddMapping<bool>("has_enemy", () => hasEnemy);
				AddMapping<float>("spawn_position", () => spawnPosition);
				AddMapping<float>("ghost_start_position", () => ghostStartPosition);
			}
		}
		#endregion
	}
}
