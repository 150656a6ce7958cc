#!/usr/bin/python3
"""Writes the game's placeholder content in built form (.xnb and XACT files) into this folder.

Every texture, sound and video that LoadContent asks for is blank: transparent images, silent
sounds, blank one-frame videos of a few seconds. The particle, the four bot sheets and the
periodic-map cells are plain white so that the colours the game tints them with show. Fonts are
rasterised from the .spritefont files beside this script with Debian's DejaVu Sans (python3-pil).
The Video and SpriteSheet files are in the formats that the stand-ins in ../stubs read.
Run it from anywhere: /usr/bin/python3 Content/make_content.py
"""
import os, re, struct
import xml.etree.ElementTree as ET
from PIL import Image, ImageDraw, ImageFont

HERE = os.path.dirname(os.path.abspath(__file__))
SOURCE = os.path.join(HERE, '..', 'src', 'Game1.cs')
FONT_FILE = '/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf'

WHITE = {'GameImages/particle': 32, 'UIImages/ptableOutline': 64, 'UIImages/ptableFill': 64,
         'GameImages/zoom_00000': 128, 'GameImages/nibble_00000': 128, 'GameImages/p3_00000': 128,
         'GameImages/p4_00000': 128}
SIZES = {'UIImages/playerScore': (180, 224)}
# sheet: (first frame's prefix, frame count, frame size, white)
SHEETS = {'GameImages/SpriteSheetTailBot': ('zoom_', 60, 128, True),
          'GameImages/SpriteSheetHamBot': ('nibble_', 60, 128, True),
          'GameImages/SpriteSheetTapBot': ('p3_', 60, 128, True),
          'GameImages/SpriteSheetBiscBot': ('p4_', 60, 128, True),
          'UIImages/pauseBox/SpriteSheetPauseBox': ('pauseBox_', 121, 80, False),
          'UIImages/scoreA/SpriteSheetScoreA': ('scoreA_', 70, 120, False),
          'UIImages/scoreB/SpriteSheetScoreB': ('scoreB_', 70, 120, False),
          'UIImages/scoreC/SpriteSheetScoreC': ('scoreC_', 70, 120, False),
          'UIImages/idleChallenge/SpriteSheetIdleChallenge': ('scoreChallenge_', 88, 120, False)}
# LargeAnimation folders: (file name prefix, first number, digits, file count)
ANIMATIONS = {'UIImages/winAnimation': ('winUI_', 0, 5, 60),
              'UIImages/winChallenge': ('winUIchallenge_', 0, 5, 60),
              'MenuImages/MenuToLoad': ('menu-load', 30, 4, 26),
              'MenuImages/LoadToMission': ('load-mission', 65, 4, 26)}
VIDEO_SECONDS = {'developer-100-audio-720': 3, 'intro-30-audio-720': 2, 'title-100-audio-720': 2}

TEXTURE_READER = 'Microsoft.Xna.Framework.Content.Texture2DReader'


def i32(v):
    return struct.pack('<i', v)


def enc7(v):
    out = b''
    while v >= 0x80:
        out += bytes([v & 0x7F | 0x80])
        v >>= 7
    return out + bytes([v])


def string(s):
    b = s.encode('utf-8')
    return enc7(len(b)) + b


def xnb(readers, body):
    data = enc7(len(readers)) + b''.join(string(r) + i32(0) for r in readers) + enc7(0) + body
    return b'XNBd' + bytes([5, 0]) + i32(len(data) + 10) + data


def texture(width, height, pixels, index):
    """Texture2D content (SurfaceFormat.Color, one level) behind its reader index."""
    return enc7(index) + i32(0) + i32(width) + i32(height) + i32(1) + i32(len(pixels)) + pixels


def blank(width, height, white=False):
    return (b'\xff' if white else b'\x00') * (width * height * 4)


def write(name, data):
    path = os.path.join(HERE, name)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, 'wb') as f:
        f.write(data)


def write_texture(name, width, height, white=False):
    write(name + '.xnb', xnb([TEXTURE_READER], texture(width, height, blank(width, height, white), 1)))


def write_sheet(name, prefix, count, size, white):
    body = enc7(1) + texture(size, size, blank(size, size, white), 2) + i32(count)
    for i in range(count):
        body += string('%s%05d' % (prefix, i)) + i32(0) + i32(0) + i32(size) + i32(size)
    write(name + '.xnb', xnb(['SpriteSheetRuntime.SpriteSheet+Reader, Solvirix', TEXTURE_READER], body))


def write_sound(name, seconds=0.1, rate=22050):
    header = struct.pack('<HHIIHHH', 1, 1, rate, rate * 2, 2, 16, 0)
    data = bytes(int(rate * seconds) * 2)
    body = enc7(1) + i32(len(header)) + header + i32(len(data)) + data + i32(0) + i32(0) + i32(int(seconds * 1000))
    write(name + '.xnb', xnb(['Microsoft.Xna.Framework.Content.SoundEffectReader'], body))


def write_video(name, seconds):
    body = enc7(1) + i32(seconds * 1000) + texture(16, 9, b'\x00\x00\x00\xff' * 144, 2)
    write(name + '.xnb', xnb(['Microsoft.Xna.Framework.Media.VideoReader, Solvirix', TEXTURE_READER], body))


def write_font(spritefont):
    asset = ET.parse(os.path.join(HERE, spritefont)).getroot().find('Asset')
    size = float(asset.findtext('Size'))
    spacing = float(asset.findtext('Spacing'))
    default = asset.findtext('DefaultCharacter')
    chars = []
    for region in asset.iter('CharacterRegion'):
        chars += [chr(c) for c in range(ord(region.findtext('Start')), ord(region.findtext('End')) + 1)]
    font = ImageFont.truetype(FONT_FILE, int(round(size * 96 / 72)))
    ascent, descent = font.getmetrics()

    width, x, y, row, placed = 512, 0, 0, 0, []
    for c in chars:
        mask, (left, top) = font.getmask2(c, 'L')
        w, h = mask.size
        if x + w + 1 > width:
            x, y, row = 0, y + row + 1, 0
        placed.append((c, x, y, w, h, left, top, font.getlength(c)))
        x, row = x + w + 1, max(row, h)
    atlas = Image.new('L', (width, 1 << (y + row).bit_length()))
    for c, gx, gy, w, h, left, top, advance in placed:
        ImageDraw.Draw(atlas).text((gx - left, gy - top), c, font=font, fill=255)
    pixels = b''.join(bytes((a, a, a, a)) for a in atlas.tobytes())

    rect = lambda x, y, w, h: i32(x) + i32(y) + i32(w) + i32(h)
    glyphs = enc7(3) + i32(len(placed)) + b''.join(rect(gx, gy, w, h) for c, gx, gy, w, h, l, t, a in placed)
    cropping = enc7(3) + i32(len(placed)) + b''.join(rect(0, t, w, h) for c, gx, gy, w, h, l, t, a in placed)
    charmap = enc7(5) + i32(len(placed)) + b''.join(c.encode('utf-8') for c, *_ in placed)
    kerning = enc7(7) + i32(len(placed)) + b''.join(
        struct.pack('<fff', l, w, a - l - w) for c, gx, gy, w, h, l, t, a in placed)
    body = (enc7(1) + texture(width, atlas.size[1], pixels, 2) + glyphs + cropping + charmap + i32(ascent + descent)
            + struct.pack('<f', spacing) + kerning + (b'\x01' + default.encode('utf-8') if default else b'\x00'))
    readers = ['Microsoft.Xna.Framework.Content.SpriteFontReader', TEXTURE_READER,
               'Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Rectangle, MonoGame.Framework]]',
               'Microsoft.Xna.Framework.Content.RectangleReader',
               'Microsoft.Xna.Framework.Content.ListReader`1[[System.Char, mscorlib]]',
               'Microsoft.Xna.Framework.Content.CharReader',
               'Microsoft.Xna.Framework.Content.ListReader`1[[Microsoft.Xna.Framework.Vector3, MonoGame.Framework]]',
               'Microsoft.Xna.Framework.Content.Vector3Reader']
    write(spritefont.replace('.spritefont', '.xnb'), xnb(readers, body))


def write_xact(cues, variable):
    """A global settings file with one category and one public global variable, a wave bank
    'Music' holding one short silent wave, and a sound bank whose cues each loop that wave."""
    rate, wave = 22050, bytes(2205 * 2)
    names = b'Default\0' + variable.encode() + b'\0'
    category = struct.pack('<BHHBHBB', 0xFF, 0, 0, 0, 0, 0xB4, 0x03)
    var = struct.pack('<Bfff', 0x01, 1.0, 0.0, 1.0)
    cats, vars_, catnames = 77, 77 + len(category), 77 + len(category) + len(var)
    varnames = catnames + len(b'Default\0')
    header = (b'XGSF' + struct.pack('<HHHIIB', 46, 42, 0, 0, 0, 3) + struct.pack('<7H', 1, 1, 0, 0, 0, 0, 0)
              + struct.pack('<11I', cats, vars_, 0, 0, 0, 0, catnames, varnames, 0, 0, 0))
    write('Music/AtomBotsAudio.xgs', header + category + var + names)

    bank = b'Music'.ljust(64, b'\0')
    data = struct.pack('<ii', 0, 1) + bank + struct.pack('<iii', 24, 0, 4)
    meta_offset, play_offset = 52 + len(data), 52 + len(data) + 24
    fmt = 0 | (1 << 2) | (rate << 5) | (2 << 23)
    meta = struct.pack('<iiiiii', 0, fmt, 0, len(wave), 0, len(wave) // 2)
    segments = struct.pack('<10i', 52, len(data), meta_offset, 24, 0, 0, 0, 0, play_offset, len(wave))
    write('Music/Music.xwb', b'WBND' + struct.pack('<ii', 46, 44) + segments + data + meta + wave)

    cue_names = b''.join(c.encode() + b'\0' for c in cues)
    simple, bank_names = 74, 74 + 5 * len(cues)
    names_offset, sound = bank_names + 64, bank_names + 64 + len(cue_names)
    clip = sound + 19
    header = (b'SDBK' + struct.pack('<HHHIIB', 46, 43, 0, 0, 0, 1) + struct.pack('<HHHHBHHH', len(cues), 0, 0,
              len(cues), 1, 1, len(cue_names), 0) + struct.pack('<10I', simple, 0, names_offset, 0, 0, 0,
              bank_names, 0, 0, sound))
    entries = b''.join(struct.pack('<BI', 0, sound) for c in cues)
    sound_data = struct.pack('<BHBhBHB', 0x01, 0, 0xB4, 0, 0, 0, 1) + struct.pack('<BIHH', 0xB4, clip, 0, 0)
    clip_data = struct.pack('<BIHBBHBBHH', 1, 1, 0, 0, 0, 0, 0, 255, 0, 0)
    write('Music/Music.xsb', header + entries + bank + cue_names + sound_data + clip_data)


def main():
    source = open(SOURCE).read()
    loads = re.findall(r'Content\.Load<(\w+)>\("([^"]+)"\)', source)
    for kind, name in loads:
        if kind == 'Texture2D':
            width, height = SIZES.get(name, (WHITE.get(name, 4),) * 2)
            write_texture(name, width, height, name in WHITE)
        elif kind == 'SoundEffect':
            write_sound(name)
        elif kind == 'Video':
            write_video(name, VIDEO_SECONDS[name])
        elif kind == 'SpriteSheet':
            write_sheet(name, *SHEETS[name])
    for folder, (prefix, first, digits, count) in ANIMATIONS.items():
        for i in range(first, first + count):
            write_texture('%s/%s%0*d' % (folder, prefix, digits, i), 4, 4)
    for f in sorted(os.listdir(HERE)):
        if f.endswith('.spritefont'):
            write_font(f)
    write_xact(sorted(set(re.findall(r'soundBank\.GetCue\("([^"]+)"\)', source))),
               re.search(r'SetGlobalVariable\("(\w+)"', source).group(1))


if __name__ == '__main__':
    main()
