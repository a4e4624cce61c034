/*
 * Compresses a raw RGBA file into texture blocks using the width, height and flag arguments, then
 * writes the blocks to the output file.
 */
using System;
using System.IO;
using VelmeRa.Graphics.SquishWrapper;

// example IN.rgba WIDTH HEIGHT "kDxt5, kColourRangeFit" OUT.dxt
byte[] pixels = File.ReadAllBytes(args[0]);
// Enum.Parse ORs comma-separated names together, so one quoted argument can combine several flags.
int flags = (int)Enum.Parse<SquishFlags>(args[3]);
byte[] blocks = SquishWrapper.CompressImage(pixels, int.Parse(args[1]), int.Parse(args[2]), flags);
File.WriteAllBytes(args[4], blocks);
Console.WriteLine($"{blocks.Length} bytes written to {args[4]}");
