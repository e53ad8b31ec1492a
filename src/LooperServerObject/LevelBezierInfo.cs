using System;
using UnityEngine;

namespace LooperServerObject
{
	/// <summary>
	/// Curve geometry for a level, sent by the server under svg_data.
	/// </summary>
	[Serializable]
	public class LevelBezierInfo : Kanga.ServerObjectDocument
	{
		public string		name;
		public BezierCurve[]	bezierCurves;
        public string imageUrl;

		public LevelBezierInfo() { }

		// Here you define all the mappings in your Server object.
		// Not all variables in the class have to have mappings, but
		// for this example class it is contiguous. The server uses
		// the meta data defined by these mappings to generate the
		// JSON that is passed back to the API server.
		protected override void AddMappings()
		{
			base.AddMappings();

			AddMapping("name",    () => name);
			AddMapping("svg_data",   () => bezierCurves);
            AddMapping<string>("image_url", () => imageUrl);
		}

		#region Server Object

		[Serializable]
		public class BezierCurve : Kanga.ServerObjectBase
		{
			public PathElement[] pathElements;

            protected override void AddMappings()
			{
				AddMapping("path_elements", () => pathElements);
			}
		}

		/// <summary>
		/// One cubic Bezier segment: two end points and two control points.
		/// </summary>
		[Serializable]
		public class PathElement : Kanga.ServerObjectBase
		{
			public Coord	start;
			public Coord	startControl;
			public Coord	end;
			public Coord	endControl;

			protected override void AddMappings()
			{
				AddMapping("start",    () => start);
				AddMapping("start_control",   () => startControl);
				AddMapping("end",   () => end);   
				AddMapping("end_control",     () => endControl);
			}
		}

		[Serializable]
		public class Coord : Kanga.ServerObjectBase
		{
			public float	x;
			public float	y;

			protected override void AddMappings()
			{
				AddMapping("x",    () => x);
				AddMapping("y",   () => y);
			}
		}
		#endregion
	}
}
