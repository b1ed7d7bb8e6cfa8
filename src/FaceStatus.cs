/// <summary>
/// The look of a face; FaceManager picks a material for each.
/// </summary>
public enum FaceStatus {
	Default,
	Ground,
	Ghost,
	Hot,
	Hidden
}
