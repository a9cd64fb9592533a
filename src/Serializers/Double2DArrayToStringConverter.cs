/*
 * System.Text.Json cannot write two-dimensional arrays, so a frame's grid is written as one JSON
 * string of its readings, row after row, separated by commas, and read back into rows by columns.
 * The analysis algorithms receive the frames in this form.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ForcePlatform.Serializers
{
    public class Double2DArrayToStringConverter : JsonConverter<ushort[,]>
    {
        private readonly int rows;
        private readonly int columns;

        public Double2DArrayToStringConverter(int rows, int columns)
        {
            this.rows = rows;
            this.columns = columns;
        }

        public override ushort[,] Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            string[] values = (reader.GetString() ?? "").Split(',');
            if (values.Length != rows * columns)
                throw new JsonException($"Se esperaban {rows * columns} valores y hay {values.Length}");

            ushort[,] data = new ushort[rows, columns];
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < columns; col++)
                {
                    data[row, col] = ushort.Parse(values[row * columns + col]);
                }
            }
            return data;
        }

        public override void Write(Utf8JsonWriter writer, ushort[,] value, JsonSerializerOptions options)
        {
            StringBuilder text = new StringBuilder();
            for (int row = 0; row < value.GetLength(0); row++)
            {
                for (int col = 0; col < value.GetLength(1); col++)
                {
                    if (text.Length > 0)
                        text.Append(',');
                    text.Append(value[row, col]);
                }
            }
            writer.WriteStringValue(text.ToString());
        }
    }
}
