namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Defines if/how the 3D model in the annotation shall appear when instantiated.
	/// </summary>
	public enum Pdf3DActivationMode
	{
		/// <summary>
		/// The 3D model shall be instantiated when the page containing it opens.
		/// </summary>
		PageOpen,

		/// <summary>
		/// The 3D model shall be instantiated when the page containing it is visible.
		/// </summary>
		PageVisible,

		/// <summary>
		/// The 3D model shall remain uninstantiated until it is explicitly activated by the user.
		/// When it is activated, it shall remain instantiated (but not live) until the document is deactivated by the user, 
		/// at which point is shall become uninstantiated again.
		/// </summary>
		ExplicitActivation
	}

	/// <summary>
	/// Specifies if/how the 3D model shall continue to be available for display after it is first instantiated.
	/// </summary>
	public enum Pdf3DDeactivationMode
	{
		/// <summary>
		/// The 3D model shall be deleted when the page containing it closes.
		/// Rationale: This setting generally minimizes resource consumption when the 3D artwork is not visible.
		/// </summary>
		PageClose,

		/// <summary>
		/// The model shall become uninstantiated when the page is no longer visible.
		/// Rationale: This setting lets 3D artwork be shared across pages.
		/// </summary>
		PageInvisible,

		/// <summary>
		/// Upon explicit deactivation by the user, the 3D model shall become uninstantiated again.
		/// Rationale: This setting lets all 3D activation be under user control. It is the only one of the three deactivation options
		/// that will not present the user with the unexpected loss of the model.
		/// </summary>
		ExplicitDeactivation
	}

	/// <summary>
	/// The 3D artwork’s animation style.
	/// </summary>
	public enum Pdf3DAnimationStyle
	{
		/// <summary>
		/// No animation.
		/// </summary>
		None,

		/// <summary>
		/// Linear animation.
		/// </summary>
		Linear,

		/// <summary>
		/// Oscillating animation.
		/// </summary>
		Oscillating
	}

	/// <summary>
	/// The initialized state of a renditions resource.
	/// </summary>
	public enum Pdf3DActivationState
	{
		/// <summary>
		/// The renditions resource has been loaded, but it is not ready for playout.
		/// </summary>
		Instantiated,

		/// <summary>
		/// The renditions resource is ready for playout.
		/// </summary>
		Live
	}

	/// <summary>
	/// The deactivation state of a rendition.
	/// </summary>
	public enum Pdf3DDeactivationState
	{
		/// <summary>
		/// Deactivate the rendition by deleting any created instances of it.
		/// Use this setting to minimize resource consumption when the media is not being used.
		/// </summary>
		Uninstantiated,

		/// <summary>
		/// Deactivate the rendition by stopping its playout while leaving it configured and loaded.
		/// Use this setting to preload 3D data required for playback.
		/// </summary>
		Instantiated,

		/// <summary>
		/// Deactivate the rendition by stopping its active playout while leaving it configured and ready to play again, potentially without additional setup.
		/// </summary>
		Live
	}

	/// <summary>
	/// Projection type of the 3D artwork.
	/// </summary>
	public enum Pdf3DProjectionType
	{
		/// <summary>
		/// Orthographic projection type.
		/// </summary>
		Orthographic,

		/// <summary>
		/// Perspective projection type.
		/// </summary>
		Perspective
	}

	/// <summary>
	/// Orthographic scale strategy of the 3D artwork.
	/// </summary>
	public enum Pdf3DProjectionOrthoScaleStrategy
	{
		/// <summary>
		/// Width-based scaling strategy.
		/// </summary>
		Width,

		/// <summary>
		/// Height-based scaling strategy.
		/// </summary>
		Height,

		/// <summary>
		/// Min-based scaling strategy.
		/// </summary>
		Min,

		/// <summary>
		/// Max-based scaling strategy.
		/// </summary>
		Max,

		/// <summary>
		/// Absolute-based scaling strategy.
		/// </summary>
		Absolute
	}

	/// <summary>
	/// Viewer near/far depth clipping planes calculation style of the 3D artwork.
	/// </summary>
	public enum Pdf3DProjectionClippingStyle
	{
		/// <summary>
		/// ExplicitNearFar.
		/// </summary>
		ExplicitNearFar,

		/// <summary>
		/// AutomaticNearFar.
		/// </summary>
		AutomaticNearFar
	}

	/// <summary>
	/// Style of the 3D artwork lighting in the viewer application.
	/// </summary>
	public enum Pdf3DLightingStyle
	{
		/// <summary>
		/// Lighting scheme of the artwork instance node .
		/// </summary>
		Artwork,

		/// <summary>
		/// No lighting.
		/// </summary>
		None,

		/// <summary>
		/// White light.
		/// </summary>
		White,

		/// <summary>
		/// Vector: (0.5, 0.5, 1), Specular: 0.25.
		/// </summary>
		Day,

		/// <summary>
		/// Vector: (0.2, -0.2, -1), Specular: 0.25.
		/// </summary>
		Night,

		/// <summary>
		/// Vector: (0.2, -0.2, -1), Specular: 0.25.
		/// </summary>
		Hard,

		/// <summary>
		/// Vector: (1, 1, 0), Specular: 0 (All four corners).
		/// </summary>
		Primary,

		/// <summary>
		/// Vector: (0, 0, -1), Specular: 0.25.
		/// </summary>
		Blue,

		/// <summary>
		/// Vector: (0, 0, 1), Specular: 0.25.
		/// </summary>
		Red,

		/// <summary>
		/// Vector: (0.75, 0.75, 0), Specular: 0.
		/// </summary>
		Cube,

		/// <summary>
		/// Vector: (-1, -1, -1), Specular: 0.
		/// </summary>
		CAD,

		/// <summary>
		/// Vector: none, specular: 0.7.
		/// </summary>
		Headlamp
	}
}
