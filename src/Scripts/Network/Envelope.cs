/*
 * Wraps golf requests for sending and unwraps them on receipt, compressing with zlib only when the
 * protobuf encoding exceeds a threshold the caller passes in.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Ionic.Zlib;
using Ionic.Zip;
using ProtoBuf;

public class Envelope {
	public Envelope() {
	}

	public golf.envelope AddEnvelope(golf.req request, int kPacketCompressTreshold) {
		var packedData = new MemoryStream();
		ProtoBuf.Serializer.Serialize(packedData, request);	
		var length = packedData.Position;
		packedData.Seek (0, SeekOrigin.Begin);
		var uncompressedPacket = new byte[length];
		var bytesRead = packedData.Read (uncompressedPacket, 0, (int)length);
		// Strictly greater: with a threshold of 80, an 81-byte encoding is compressed, while an
		// 80-byte one is sent as the request object itself, to be serialized again by the caller.
		if(uncompressedPacket.Length > kPacketCompressTreshold) {
			byte[] packet = ZlibStream.CompressBuffer(uncompressedPacket);
			return new golf.envelope() {
				compression_type = golf.envelope.compression_type_enum.zlib,
				compressed_data = packet,
				uncompressed_size = bytesRead
			};
		}
		return new golf.envelope() {
			compression_type = golf.envelope.compression_type_enum.none,
			uncompressed_data = request
		};
	}

	public golf.req RemoveEnvelope(golf.envelope envelope) {
		if(envelope.compression_type == golf.envelope.compression_type_enum.none) 	{
			return envelope.uncompressed_data;
		}

		// Compressed envelopes hold protobuf bytes, so they are inflated and deserialized back
		// into a request.
		var uncompressed = ZlibStream.UncompressBuffer(envelope.compressed_data);
		var data = new MemoryStream();
		data.Write(uncompressed, 0, uncompressed.Length);
		data.Seek(0, SeekOrigin.Begin);
		var result = ProtoBuf.Serializer.Deserialize<golf.req>(data);
		return result;
	}

	public int GetObjectSize(object TestObject)
	{
		// BinaryFormatter throws for types not marked serializable, and this measures its
		// encoding, not the protobuf encoding AddEnvelope uses.
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream ms = new MemoryStream();
		byte[] bytes;
		bf.Serialize(ms, TestObject);
		bytes = ms.ToArray();
		return bytes.Length;
	}
}
