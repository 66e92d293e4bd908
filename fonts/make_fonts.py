# Makes the blank placeholder spark fonts (run once: /usr/bin/python3 make_fonts.py, needs python3-fonttools).
# Family names and code points as SparkLines/src/Spark.cs (FontName, Encode*) uses them; no art.
from fontTools.fontBuilder import FontBuilder
from fontTools.pens.ttGlyphPen import TTGlyphPen

def build(family, file, width, ranges, hor=False):
	names, advs, cmap = [".notdef", "space", "blank"], {".notdef": 500, "space": 250, "blank": width}, {0x20: "space"}
	if hor:
		# horizontal bars: three blocks of widths 0..125 units (Spark.EncodeHorBar), 40 font units each
		for k in range(126):
			names.append("w%d" % k); advs["w%d" % k] = 40 * k
	for a, b in ranges:
		for c in range(a, b + 1):
			if c != 0x20: cmap[c] = "blank"
	if hor:
		for base in (0xe0fd, 0xe17b, 0xe1f9):
			for k in range(126): cmap[base + k] = "w%d" % k
	fb = FontBuilder(1000, isTTF=True)
	fb.setupGlyphOrder(names)
	fb.setupCharacterMap(cmap)
	fb.setupGlyf({n: TTGlyphPen(None).glyph() for n in names})
	fb.setupHorizontalMetrics({n: (advs[n], 0) for n in names})
	fb.setupHorizontalHeader(ascent=800, descent=-200)
	ps = family.replace(" ", "").replace("-", "")
	fb.setupNameTable({"familyName": family, "styleName": "Regular", "uniqueFontIdentifier": family,
		"fullName": family, "psName": ps, "version": "Version 1.0", "copyright": "Blank placeholder"})
	fb.setupOS2(sTypoAscender=800, sTypoDescender=-200, usWinAscent=800, usWinDescent=200)
	fb.setupPost()
	fb.save(file)

PUA = [(0xe000, 0xedff)]
build("Pelmerel SparkFonts 5 Bars", "SparkFonts5Bars.ttf", 600, PUA)
build("Pelmerel SparkFonts 5 Bars N", "SparkFonts5BarsN.ttf", 400, PUA)
build("Pelmerel SparkFonts 5 Bars O", "SparkFonts5BarsO.ttf", 600, PUA)
build("Pelmerel SparkFonts 5 Bars NO", "SparkFonts5BarsNO.ttf", 400, PUA)
build("Pelmerel SparkFonts 5 Lines", "SparkFonts5Lines.ttf", 300, PUA)
build("Pelmerel SparkFonts 5 BarsHor", "SparkFonts5BarsHor.ttf", 500, PUA, hor=True)
# pie 145..250, win/loss + - /, trend chars 50..86 (Spark.EncodePie, EncodeWinLoose, trend)
build("Pelmerel SparkFonts 4 - Misc", "SparkFonts4Misc.ttf", 800, [(0x20, 0xff)])
