// Stands in for Native Gallery (NativeGallery), the device photo gallery. This machine has no gallery and asks no
// permission: the gallery is a folder under Application.persistentDataPath, one subfolder per album.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
	public enum Permission
	{
		Denied = 0,
		Granted = 1,
		ShouldAsk = 2,
	}

	public delegate void MediaSaveCallback(string error);

	public static string GalleryPath => Path.Combine(Application.persistentDataPath, "Gallery");

	public static Permission CheckPermission(bool readPermissionOnly) => Permission.Granted;

	public static Permission RequestPermission(bool readPermissionOnly) => CheckPermission(readPermissionOnly);

	// Writes the image into the album's folder (as EncodeToJPG writes it) and calls back with no error.
	public static Permission SaveImageToGallery(Texture2D image, string album, string filename, MediaSaveCallback callback)
	{
		string folder = Path.Combine(GalleryPath, album);
		Directory.CreateDirectory(folder);
		// Always JPEG here; Native Gallery writes PNG unless the name ends in .jpg or .jpeg.
		File.WriteAllBytes(Path.Combine(folder, filename), image.EncodeToJPG());
		callback?.Invoke(null);
		return Permission.Granted;
	}
}
