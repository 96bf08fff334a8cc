// The serializer interface is also named IDSISerializable where records are enumerated.
global using IDSISerializable = EVRALIX.Serialization.IDSISerializer;
