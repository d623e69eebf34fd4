/*
 * Event payload that passes loaded save data along as bytes.
 */
namespace Skatebirb.Platforms.Win10
{
public class GameSaveLoadedArgs : System.EventArgs
{
	public byte[] Data { get; private set; }
	public GameSaveLoadedArgs(byte[] data)
	{
		Data = data;
	}
}
}
