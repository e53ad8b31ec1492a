/*
 * A game-specific server singleton. It registers the settings, level and curve document types with
 * the object factory, sets the game ID for newly authenticated players, and shows a force-upgrade
 * popup when an update is reported.
 */
using Kanga;
using Core.Utils;
using UI.Popups;

public class LooperServer : Server
{
	#region Methods

	public LooperServer() { }

	public static new LooperServer Instance
	{
		get
		{
			// Returns the shared Server singleton typed as this subclass.
			return MonoSingleton<Server>.GetTypedInstance<LooperServer>();
		}
	}

	public override void RegisterServerObjects ()
	{
		base.RegisterServerObjects ();

		// Each string is a server type key bound to the class that parses documents of that type.
		ServerObjectFactory.RegisterType<LooperServerObject.LooperGameSettings>("game");
		ServerObjectFactory.RegisterType<LooperServerObject.Level>("harmony_level");
		ServerObjectFactory.RegisterType<LooperServerObject.LevelBezierInfo>("svgfile_resource");
	}

	protected override void NewAuthPlayer()
	{
		base.NewAuthPlayer();

        AuthDetails.authGameId = "harmony";
	}

    protected override void ProcessUpdateAvailable()
    {
        base.ProcessUpdateAvailable();
        PopupBase.ShowPopup<PopupForceUpgrade>("Prefabs/Popups/ForceUpgradePopup");
	}

	protected override bool IsProjectVersion()
	{
		return true;
	}

    #endregion
}
