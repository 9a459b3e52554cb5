/*
 * Chooses build-wide feature switches: each Flavour bundles flags for early access, debug info,
 * keyboard control, two language options and ads, and currentFlavour returns one fixed preset. The
 * static constructor sets the Android ad app ID depending on whether that preset is the dev one.
 */
using UnityEngine;

public class Build
{
	public class Flavour
	{
		public bool isEarlyAccess;
		public bool showDebugInfo;
		public bool enableKeyboardControl;
		public bool languageCN;
		public bool languageEN;
		public bool EnableAds;
		public Flavour(bool early, bool debug, bool keyboard, bool langCN, bool langEN, bool ads)
		{
			isEarlyAccess = early;
			showDebugInfo = debug;
		    enableKeyboardControl = keyboard;
			languageCN = langCN;
			languageEN = langEN;
			EnableAds = ads;
		}
	}

	static public readonly Flavour appstore = new Flavour(false, false, false, false, false, false);
	static public readonly Flavour taptap = new Flavour(true, false, false, true, false, true);
	static public readonly Flavour dev = new Flavour(false, true, true, false, false, true);
	static public readonly Flavour standalone = new Flavour(true, false, true, false, false, false);

	static public Flavour currentFlavour
	{
		get { return taptap;}
	}

	static public string AndroidAdmobAppID;

	static Build() {
		
		// Reference comparison: only the dev instance itself matches, not another Flavour with
		// equal flags.
		if (currentFlavour == Build.dev) {
			AndroidAdmobAppID = "ca-app-pub-0000000000000000/0000000000";
		} else {
			AndroidAdmobAppID = "ca-app-pub-0000000000000000~0000000000";
		}
	}
}
