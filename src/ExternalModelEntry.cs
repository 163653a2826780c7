/*
 * Reads one model package file laid out as a 4-byte header length, a 4-byte model length, the
 * header text and then the model bytes. LoadMeta decodes the header as UTF-16 text into Meta via
 * DictionarySerializer; LoadModel deserializes the model bytes into ChibiModel, and UnloadModel
 * drops that reference. Each load rereads the whole file.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Live2D.Cubism.Framework.Json;

public class ExternalModelEntry
{


	public string AssetPath;
	public Dictionary<string, string> Meta;
	public ChibiModel3 ChibiModel;

	public void LoadMeta()
	{
		byte[] bytes = File.ReadAllBytes(AssetPath);

		byte[] headerSize = new byte[4];
		byte[] metaSize = new byte[4];

		Array.Copy(bytes, 0, headerSize, 0, 4);
		Array.Copy(bytes, 4, metaSize, 0, 4);

		// BitConverter uses the machine's byte order, so the lengths must be stored in that order.
		int i_headerSize = BitConverter.ToInt32(headerSize, 0);
		int i_metaSize = BitConverter.ToInt32(metaSize, 0);

		byte[] stringInBytes = new byte[i_headerSize];
		Array.Copy(bytes, 8, stringInBytes, 0, i_headerSize);

		Meta = DictionarySerializer.ToDictionary(Encoding.Unicode.GetString(stringInBytes));

	}
	public void LoadModel()
	{
		byte[] bytes = File.ReadAllBytes(AssetPath);

		byte[] headerSize = new byte[4];
		byte[] modelSize = new byte[4];

		Array.Copy(bytes, 0, headerSize, 0, 4);
		Array.Copy(bytes, 4, modelSize, 0, 4);

		int i_headerSize = BitConverter.ToInt32(headerSize, 0);
		int i_modelSize = BitConverter.ToInt32(modelSize, 0);

		byte[] ChibimodelInBytes = new byte[i_modelSize];
		// The model starts right after the header: with a header length of 100 and a model length
		// of 5000, bytes 108 through 5107 are copied.
		Array.Copy(bytes, 8 + i_headerSize, ChibimodelInBytes, 0, i_modelSize);

		BinaryFormatter BF = new BinaryFormatter { Binder = new ModelBinder() };
		ChibiModel = (ChibiModel3)BF.Deserialize(new MemoryStream(ChibimodelInBytes));

	}
    public void UnloadModel()
    {
		ChibiModel = null;

	}
	/// <summary>
	/// A model file may come from anyone: only the model data's own types are read from it, and
	/// any other type stops the load before it is built.
	/// </summary>
	class ModelBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Looks the name up only in ChibiModel3's assembly; the assemblyName supplied by the
			// stream is not consulted.
			Type type = typeof(ChibiModel3).Assembly.GetType(typeName);
			if (type == null || type.Namespace != typeof(ChibiModel3).Namespace)
				throw new System.Runtime.Serialization.SerializationException("Not model data: " + typeName);
			return type;
		}
	}

}
