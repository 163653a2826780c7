/*
 * Reads package details from a text file whose fields are separated by '>' in a fixed order: name,
 * version, author, type, description, download link, help link.
 */
using System;
using UnityEngine;
using System.IO.Compression;
using System.IO;
using FentaVo;

public class PackageInfo
{
	public string Path;
	public string Name;
	public string Version;
	public string Author;
	public string Type;
	public string Description;
	public string DownloadLink;
	public string HelpLink;

	public void CreatePackageMeta()
	{

	}

	public PackageInfo(string pPath)
	{
		// Path is the file path without its extension, so dir\pkg.txt gives dir\pkg; fewer than
		// seven fields makes the array indexing below throw.
		Path = System.IO.Path.GetDirectoryName(pPath) + "\\" + System.IO.Path.GetFileNameWithoutExtension(pPath);
		string[] arr = File.ReadAllText(pPath).Split('>');
		Name = arr[0];
		Version = arr[1];
		Author = arr[2];
		Type = arr[3];
		Description = arr[4];
		DownloadLink = arr[5];
		HelpLink = arr[6];
	}
}
