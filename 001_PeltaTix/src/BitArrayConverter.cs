/*
 * Converts a BitArray to and from a JSON string holding one '0' or '1' character per bit, index 0
 * first. Reading returns null for a JSON null, rejects any non-string token, and stops on the
 * first character that is not a bit; writing builds the string in bit order.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace PeltaTix;

/// <summary>
/// Encodes <see cref="BitArray"/> as a string of <c>'0'</c> and <c>'1'</c>.
/// </summary>
public class BitArrayConverter : JsonConverter<BitArray>
{
    /// <inheritdoc />
    public override BitArray ReadJson(
        JsonReader reader,
        Type objectType,
        BitArray existingValue,
        bool hasExistingValue,
        JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
        {
            return null;
        }

        if (reader.TokenType != JsonToken.String)
        {
            throw new JsonSerializationException($"Unexpected token {reader.TokenType}");
        }

        var str = reader.Value as string;
        // The length comes from the string, so an empty string gives an empty BitArray.
        var bitArray = new BitArray(str.Length);

        for (var i = 0; i < str.Length; ++i)
        {
            switch (str[i])
            {
                case '0':
                    bitArray[i] = false;
                    break;

                case '1':
                    bitArray[i] = true;
                    break;

                default:
                    // Any other character, such as a space or '2', aborts the whole read.
                    throw new JsonSerializationException($"Unknown bit value {str[i]}");
            }
        }

        return bitArray;
    }

    /// <inheritdoc />
    public override void WriteJson(
        JsonWriter writer,
        BitArray value,
        JsonSerializer serializer)
    {
        if (value is null)
        {
            // A null array writes no token at all.
            return;
        }

        // For example, bits true, false, true become "101".
        writer.WriteValue(
            value.Cast<bool>()
                .Aggregate(
                    new StringBuilder(value.Length),
                    (sb, b) => sb.Append(b ? @"1" : @"0")).ToString());
    }
}
