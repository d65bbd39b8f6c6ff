// Stand-in for Mesh Baker's DigitalOpus.MB.Core namespace: the game only imports it, so it holds just the renderer kind the baker combines.
namespace DigitalOpus.MB.Core
{
	public enum MB_RenderType
	{
		meshRenderer,
		skinnedMeshRenderer
	}
}
